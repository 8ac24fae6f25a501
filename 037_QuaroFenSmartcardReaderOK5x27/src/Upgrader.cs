using System.IO;
using System.Threading;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	/// <summary>
	/// This is the superclass for all available Upgrader classes.
	/// The subclasses of the various products may contain additional methods for dedicated image upgrade.
	/// </summary>
	public abstract class Upgrader
	{
		/// <summary>
		/// The api used to communicate with the device.
		/// </summary>
		protected UpgradeApi api;

        /// <summary>
        /// Uploads a given file to OK5x27 device.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="uploadFunc">The function used for uploading.</param>
        /// <param name="chunkSize">Size of uploaded chunk.</param>
        protected void UploadFile(string path, UploadFunc uploadFunc, int chunkSize = 200)
        {
            // Reads the file in chunkSize pieces and hands each one to uploadFunc. A short chunk
            // ends the loop, so a file whose length is an exact multiple gets one empty chunk at
            // the end: 400 bytes at 200 send 200, 200 and 0. An empty file sends a single empty
            // chunk.
            using (BinaryReader b = new BinaryReader(File.Open(path, FileMode.Open)))
            {
                byte[] data;
                do
                {
					data = b.ReadBytes(chunkSize);
                    uploadFunc(data);
                } while (data.Length >= chunkSize);
            }
        }

        /// <summary>
        /// Prepares a container to a file and downloads signature data to it by using previously defined api.
        /// </summary>
        /// <param name="path">The path to the file to download to.</param>
		private void DownloadFile(string path)
		{
			// The output file is created or truncated before any data arrives, so a failure part
			// way through leaves a partial file.
			using (BinaryWriter b = new BinaryWriter(File.Open(path, FileMode.Create)))
			{
				byte[] data;
				do
				{
					// try to download result up to 1 minute 
					int retries = 60;
					// Makes one attempt plus up to 60 retries one second apart, and the count
					// restarts for each chunk. Only OK5x27Exception is retried; any other
					// exception ends the download at once.
					while (true)
					{
						try
						{
							data = api.DownloadSignedData();
							break;
						}
						catch (OK5x27Exception)
						{
							if (retries > 0)
							{
								// if new digest is calculated for device for the first time - there could be performance issue
								// as flash allocation happens

								// wait 1s and retry again
								Thread.Sleep(1000);
								retries--;
							}
							else
							{
								// fail after 1 minute
								throw;
							}
						}
					}
					// A chunk shorter than 255 bytes is taken as the last one; it is still written
					// before the loop ends.
					b.Write(data);
				}
				while (data.Length >= 255);
			}
		}

        /// <summary>
        /// Uploads new firmware image to the device. Will mark upload as complete once all data has been uploaded.
        /// </summary>
        /// <param name="fileName">Path to new image inside flash device.</param>
        public void UpgradeFirmware(string fileName)
        {
            // StartUpload must come before the data and the Finish call after it; the other upload
            // methods keep the same order.
            api.StartUpload();
            this.UploadFile(fileName, api.UploadFwData);

            api.FinishFirmwareUpgrade();
        }

        /// <summary>
        /// Uploads new configuration image to the device. Will mark upload as complete once all data has been uploaded.
        /// </summary>
        /// <param name="fileName">Path to new image inside flash device.</param>
        public void LoadConfigFile(string fileName)
        {
            api.StartUpload();
            this.UploadFile(fileName, api.UploadData);

            api.FinishConfigUpload();
        }

        /// <summary>
        /// Sends file for signature creation and pumps back the signed data.
        /// </summary>
        /// <param name="fileIn">The file to be signed.</param>
        /// <param name="fileOut">The signed output file.</param>
        public void EncryptFirmwareFile(string fileIn, string fileOut)
        {
			api.StartUpload();
            this.UploadFile(fileIn, api.UploadSigningData);

            // Signing works on the data just uploaded, and DownloadFile then pulls the signed
            // result back in chunks.
            api.SignFirmware();

            this.DownloadFile(fileOut);
        }

        /// <summary>
        /// Pumps back the signed data of the config file sent via LoadConfigFile.
        /// </summary>
        /// <param name="fileOut">The signed output file.</param>
        public void SignConfigFile(string fileOut)
        {
            // Nothing is uploaded here; signing works on configuration data already on the device,
            // which LoadConfigFile sends.
            api.SignConfig();

            this.DownloadFile(fileOut);
        }

        /// <summary>
        /// Uploads new layout image to the device. Will mark upload as complete once all data has been uploaded.
        /// </summary>
        /// <param name="fileName">Path to new image inside flash device.</param>
        public void LoadLayout(string fileName)
        {
            api.StartUpload();
            this.UploadFile(fileName, api.UploadData);

            api.FinishLayoutUpload();
        }

		/// <summary>
		/// This delegate is used to provide the low level <see cref="UploadFile"/> function 
		/// with a method to push the upload data to the device.
		/// </summary>
		/// <param name="data"></param>
        protected delegate void UploadFunc(byte[] data);
	}

	/// <summary>
	/// Upgrader class for OK5x27MINI devices
	/// </summary>
	public class OK5x27MiniUpgrader : Upgrader
	{
		/// <summary>
		/// Upgrader class for OK5x27MINI devices
		/// </summary>
		public OK5x27MiniUpgrader(OK5x27 reader)
		{
			base.api = new Ok5127MiniUpgradeApi(reader);
		}

        /// <summary>
        /// Uploads new firmware image to the device. Will mark upload as complete once all data has been uploaded.
        /// </summary>
        /// <param name="fileName">Path to new image inside flash device.</param>
		/// <example>Upgrade NORDIC main IC
		/// <code>
		/// using (OK5x27 reader = new OK5x27(new HTTPConnector("http://192.168.47.99/")))
		/// {
        ///     OK5x27MiniUpgrader upgrader = new OK5x27MiniUpgrader(reader);
		///		upgrader.UpgradeNordicIC("C://NordicMain.yml");
		///	}
		/// </code>
		/// </example>
        public void UpgradeNordicIC(string fileName)
        {
			// The constructor always stores an Ok5127MiniUpgradeApi, so this cast holds for
			// objects built through it.
			Ok5127MiniUpgradeApi api = (Ok5127MiniUpgradeApi)base.api;

			api.StartUpload();
			// This upload uses 240-byte chunks instead of the default 200.
			base.UploadFile(fileName, api.UploadData, 240);

			api.FinishNordicUpgrade();
			// The result is checked only after the Nordic upgrade has been finished.
			api.CheckUpgradeResult();
        }
    }

	/// <summary>
	/// Upgrader class for OK5x27 devices
	/// </summary>
	public class OK5x27Upgrader : Upgrader
	{
		/// <summary>
		/// Upgrader class for OK5x27 devices
		/// </summary>
		public OK5x27Upgrader(OK5x27 reader)
		{
			base.api = new UpgradeApi(reader);
		}

        /// <summary>
        /// Uploads file containing release notes to the device.
        /// </summary>
        /// <param name="fileName">Path to release notes file.</param>
		/// <example>
		/// This uploads a new firmware image file 
		/// and the 'ReleaseNote.txt' file to the reader:
		/// <code>
		/// using (OK5x27 reader = new OK5x27(new HTTPConnector("http://192.168.47.99/")))
		/// {
		///		OK5x27Upgrader upgrader = new OK5x27Upgrader(reader);
		///	    upgrader.UpgradeFirmware("Firmware/new_firmware.yml");
		///		upgrader.UpgradeSDR("Firmware/ReleaseNote.txt");
		///	}
		/// </code>
		/// </example>
        public void UpgradeSDR(string fileName)
        {
            api.StartUpload();
            this.UploadFile(fileName, api.UploadData);

            api.FinishSDRUpgrade();
        }
	}
}
