using System;
using CurlSharp;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Net;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	public class HTTPConnector : IOK5x27Connector,IRawTransmit
	{
		const uint DefaultTimeout = 30;
		public const string DEFAULT_BASE_URL= "http://192.168.63.99/";
	
		public uint TransmitTimeoutInSecs{get;set;}
		
		public enum Target
		{
			READER,
			SLOT0,
			SLOT1,
			CCID
		}
		
		string baseUrl;
		
		/// <summary>
		/// Gets the base URL used to comunicate with the reader
		/// </summary>
		/// <value>
		/// The base URL.
		/// </value>
		public string BaseUrl{
			get{ return this.baseUrl;}
		}
		
		string url;

		
		Target target;
		
		static bool ShouldMeasureTime=false;

		static Stopwatch executionTime = new Stopwatch();
		static int numberOfCalls=0;
		static float avg=0;

		static HTTPConnector(){
			
			Curl.GlobalInit (CurlInitFlag.All);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="QuaroFen.Smartcard.Reader.OK5x27.HTTPConnector"/> class.
		/// </summary>
		/// <param name='ipOfReader'>
		/// IP of reader.
		/// </param>
		/// <param name='target'>
		/// Target method PCSC , HTTPPost etc
		/// </param>
		public HTTPConnector(IPAddress ipOfReader,Target target= Target.READER) : this("http://" + ipOfReader.ToString() + "/",target)
		{
		}
		
		string ReceptionBuffer = null;
		AutoResetEvent DataReady = new AutoResetEvent(false);
		
		object sync = new object();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="QuaroFen.Smartcard.Reader.OK5x27.HTTPConnector"/> class.
		/// </summary>
		/// <param name='baseUrl'>
		/// Base URL used to communicate with the reader  example :"http://192.168.1.1/"
		/// You should call EnableHTTPAccess on reader slot to both confiugre the reader and set the URL
		/// to be accesible by outside world.
		/// - EnableHTTPAccess Syntax The API call takes up to 4 parameters. The first three are compulsory.
		/// (IPaddress, 1000, 1000). If they are not included then no command will be executed. Should it happen
		/// that one of the settings is incorrect and the commands have already been send, then HTTP connection 
		/// will not be possible. The fourth parameter is an on/off switch.
		/// 
		/// 
		/// Reader responds can rspond on different target urls fomulated by concatening to the base url
		/// 
		/// ModeControl-CCID accepts commands „DjaX=“ with the typical command is power up the PICC. We advise
		/// that you call as the target the function transmit with the rawspreaded as in the example bellow
		/// 
		/// 
		/// var tx = hTTPConnector.Transmit("FF22008101",HTTPConnector.Target.CCID);
		/// 
		/// ModeControl- Slot-0 accepts commands “BjaX=“ 
		/// ModeControl- Slot-1 accepts commands “CjaX=“ 
		/// ModeControl- PCSC-Lite accepts commands "DjaX="
		/// </param>
		/// <param name='target'>
		/// Target.READER - Sends requests to the reader, used for firmware updates setting ip for exampe, options for firmware updates
		/// 
		/// Target.SLOT0 - in this configuration the reader is setround enverything but the card is inserted in the SIM socket. Only raw
		/// commands (ISO format) are supported.
		/// 
		/// 
		/// Target.CCID - Sends requests to the reader and acts the same as PCSC reader would set you need to Enable PCSC interface
		/// </param>
		public HTTPConnector(string baseUrl = DEFAULT_BASE_URL,Target target = Target.READER) 
		{
			TransmitTimeoutInSecs = DefaultTimeout;
			this.target = target;
			this.baseUrl = baseUrl;
			url = baseUrl;
			
			if(target == Target.READER)
				url += "cjax";
			else if(target == Target.CCID)
				url += "djax";
			else
				url += "bjax";
		}
		
		int OnWriteData(byte[] buf, int size, int nmemb, object extraData)
		{
			ReceptionBuffer+=Encoding.UTF8.GetString(buf);
			DataReady.Set();
			return size * nmemb;
		}
	
		public string Transmit(string input,out string output)
		{
			string returnCcidXfr =string.Empty;
			input = input.ToUpper();

				
			if(target == Target.SLOT0)
				input = "00"+input;
			else if(target == Target.SLOT1)
				input = "01" +input;

			#if DEBUG
			if(ShouldMeasureTime)
				executionTime.Start();
			#endif

			lock(sync)
			{
				using (CurlEasy easy = new CurlEasy())
				{
					ReceptionBuffer = string.Empty;
					easy.ConnectTimeout=(int)TransmitTimeoutInSecs;
					easy.Timeout=(int)TransmitTimeoutInSecs;
					easy.WriteFunction = OnWriteData;
					easy.UserAgent=null;
					easy.WriteData = null;
					easy.PostFields = input;
					easy.PostFieldSize = input.Length;
					easy.FollowLocation = false;
						
					easy.Url = url;
					easy.Post = true;
					
					var code = easy.Perform();
					
					if(code != CurlCode.Ok)
						throw new Exception(string.Format("Could not receive data from a http webserver of a reader curl code: {0}",Enum.GetName(code.GetType(),code)));

			
				}
				returnCcidXfr = ReceptionBuffer;
			}

			#if DEBUG
			if(ShouldMeasureTime){
				executionTime.Stop();
				numberOfCalls++;
				if(numberOfCalls>0){
				
					avg = (float)executionTime.ElapsedMilliseconds/(float)numberOfCalls;
				
				}
				
				Debug.WriteLine(string.Format("http avg: {0}, number of calls: {1}",avg.ToString(),numberOfCalls));
			
			}
			#endif
			
			//Return without SW1 SW2 that are 2 last bytes received,
			if(target != Target.CCID)
			{
				if(returnCcidXfr.Length > 4)
					output = returnCcidXfr.Substring(0,returnCcidXfr.Length-4);
				else
					output = string.Empty;
				
				return returnCcidXfr.Substring(returnCcidXfr.Length-4);
			}
			else 
			{
				output = returnCcidXfr;
				return returnCcidXfr;
			}
		}
	

	
		
		#region IOK5x27Connector implementation
		/// <summary>
		/// Transmit APDU to the reader without the low level command,
		/// Command should be only concerned with information from the smart card e.g. select applet command
		/// Reader validates LRC of sent TPDU if correct it is sent
		/// Return value is at the beginning of data field
		/// </summary>
		/// <returns>
		/// Return value is at the beginning of data field contians only the resposne SW1 and SW2
		/// You can acces all bytes send by the reader with using the out parameter
		/// </returns>
		public  string Transmit(string input)
		{

			string tmp = default(string);
			var retval = Transmit(input,out tmp);
			return retval;
			
		}
		#endregion
	}
}
