/*
 * Sends files to a device and fetches files from it over plain HTTP, using the device's IP
 * address. Each upload method posts a file as multipart/form-data to a fixed path. The methods
 * differ only in the form field name that tells the device what the file is. Config and signed
 * firmware are fetched with WebClient downloads. FilePoster builds the body in one pass: a header
 * part naming the file, the raw file bytes, a boundary, then a second part whose name and value
 * are both the form name, closed by the final boundary. Content-Length is set before the request
 * stream opens, so the length sum and the write sequence must stay in step.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;
using log4net;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
   public class HttpFile
   {
      /// <summary>
      /// Used only by CleanUp, to record a failed response before rethrowing it.
      /// </summary>
      private static readonly ILog log =
         LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

      private static void UploadFile(string uri, string fileName, string formName)
      {
         FilePoster.Post(uri, fileName, formName);
      }

      public static void LoadFirmware(string ipAddress, string fileName)
      {
         UploadFile("http://" + ipAddress + "/poster.txt", fileName, "Update");
      }

      public static void LoadNordicFirmware(string ipAddress, string fileName)
      {
         UploadFile("http://" + ipAddress + "/poster.txt", fileName, "BluTFw");
      }

      public static void GetConfig(string ipAddress, string outputFile)
      {
         String inUri = "http://" + ipAddress + "/ok5x27_ck.cfg?Config=Config";
         new WebClient().DownloadFile(inUri, outputFile);
      }

      public static void LoadConfig(string ipAddress, string fileName)
      {
         UploadFile("http://" + ipAddress + "/poster.txt", fileName, "Config");
      }

      public static void EncryptFirmware(string ipAddress, string fileIn, string fileOut)
      {
         // Upload, wait, then download is a fixed sequence, and the calling thread blocks for the
         // whole sleep before signed.fw is requested.
         UploadFile("http://" + ipAddress + "/toSign.fw", fileIn, "ToSign");
         System.Threading.Thread.Sleep(120000); // Wait 120 seconds for the file to be signed
         // ask for the signed file
         String inUri = "http://" + ipAddress + "/signed.fw?Get+Signed=Signed";
         new WebClient().DownloadFile(inUri, fileOut);
      }

      public static void UpdateSDR(string ipAddress, string fileName)
      {
         UploadFile("http://" + ipAddress + "/poster.txt", fileName, "SDR");
      }

      public static void LoadLayout(string ipAddress, string fileName)
      {
         UploadFile("http://" + ipAddress + "/poster.txt", fileName, "Layout");
      }

      private static class FilePoster
      {
         public static void Post(string url, string uploadFile, string fileFormName)
         {
            // The boundary is ten dashes followed by the current tick count in hex, so a tick
            // count of 255 would give ten dashes then ff.
            string boundary = CreateBoundary();
            string postHeader = CreatePostHeader(boundary, uploadFile);
            HttpWebRequest webrequest = CreateRequest(url, boundary);

            using (Stream fileStream = new FileStream(uploadFile, FileMode.Open, FileAccess.Read))
            {
               string dataPart = CreateFormDataPart(boundary, fileFormName);

               // Calculate length of all bits to be written to the requestStream so 
               // .ContentLength can be stored in the HTTPWebRequest.
               webrequest.ContentLength = GetRequestLength(fileStream, boundary, postHeader, dataPart);

               using (Stream requestStream = webrequest.GetRequestStream())
               {
                  try
                  {
                     // The order matters: the file part header, the raw bytes, the boundary that
                     // ends the file part and opens the next one, then the form-name part with the
                     // closing boundary.
                     WriteHeader(requestStream, postHeader);
                     WriteFileContents(fileStream, requestStream);
                     WriteTrailingBoundary(CreateBoundaryBytes(boundary), requestStream);
                     WriteDataPart(dataPart, requestStream);
                  }
                  finally
                  {
                     // This runs even when writing fails, so a response is always requested. A
                     // WebException here is logged and then passed on, so Post reports a failed
                     // status to its caller.
                     CleanUp(webrequest);
                  }
               }
            }
         }

         private static string CreateBoundary()
         {
            return "----------" + DateTime.Now.Ticks.ToString("x");
         }

         private static HttpWebRequest CreateRequest(string url, string boundary)
         {
            HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);
            webrequest.ContentType = "multipart/form-data; boundary=" + boundary;
            webrequest.Method = "POST";
            // With Expect100Continue off, the body is sent at once instead of waiting for a 100
            // Continue reply. With KeepAlive off, the connection closes after this single request.
            webrequest.ServicePoint.Expect100Continue = false;
            webrequest.KeepAlive = false;
            return webrequest;
         }

         private static string CreatePostHeader(string boundary, string uploadFile)
         {
            string header = "--" + boundary + "\r\n";
            // The field name is always Files, and only the base name of the path is sent as
            // filename.
            header += "Content-Disposition: form-data; name=\"Files\"; filename=\"" + System.IO.Path.GetFileName(uploadFile) + "\"\r\n";
            header += "Content-Type: application/octet-stream\r\n\r\n";
            return header;
         }

         private static string CreateFormDataPart(string boundary, string fileFormName)
         {
            // For "Update" and boundary B, this yields the part header, a blank line, the value
            // Update, then --B-- ending the whole body. It has no leading boundary because
            // WriteTrailingBoundary writes that just before it.
            return "Content-Disposition: form-data; name=\"" + fileFormName + "\"\r\n\r\n" + fileFormName + "\r\n--" + boundary + "--\r\n";
         }

         private static void CleanUp(HttpWebRequest webrequest)
         {
            // Get response to check for errors.
            try
            {
               WebResponse webresponse = webrequest.GetResponse();
               if (webresponse != null)
               {
                  webresponse.Close();
               }
            }
            catch (WebException)
            {
               log.Warn(String.Format("Failed to get web request response"));
               throw;
            }
         }

         private static void WriteFileContents(Stream fileStream, Stream requestStream)
         {
            const int bufferLength = 4096;

            // The buffer is capped at 4096 bytes but shrinks to the file length for small files.
            // An empty file gives a zero-length buffer, so Read returns 0 at once and nothing is
            // written.
            byte[] buffer = new Byte[(int)Math.Min(bufferLength, fileStream.Length)];
            int bytesRead = 0;

            while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
               requestStream.Write(buffer, 0, bytesRead);
         }

         private static void WriteDataPart(string dataPart, Stream requestStream)
         {
            // ASCII here, and UTF-8 for the header, match the encodings GetRequestLength counts
            // with. Changing one without the other makes ContentLength wrong.
            byte[] footer = System.Text.Encoding.ASCII.GetBytes(dataPart);
            requestStream.Write(footer, 0, footer.Length);
         }

         private static void WriteTrailingBoundary(byte[] boundaryBytes, Stream requestStream)
         {
            requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
         }

         private static void WriteHeader(Stream requestStream, string header)
         {
            byte[] headerBytes = System.Text.Encoding.UTF8.GetBytes(header);
            requestStream.Write(headerBytes, 0, headerBytes.Length);
         }

         private static long GetRequestLength(Stream fileStream, string boundary, string header, string dataPart)
         {
            return System.Text.Encoding.UTF8.GetBytes(header).Length
               + fileStream.Length + CreateBoundaryBytes(boundary).Length
               + System.Text.Encoding.ASCII.GetBytes(dataPart).Length;
         }

         private static byte[] CreateBoundaryBytes(string boundary)
         {
            // The leading CRLF ends the file bytes, which carry no line break of their own.
            return System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
         }
      }
   }
}
