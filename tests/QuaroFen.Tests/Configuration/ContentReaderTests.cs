/*
 * Tests for configuration loading: the factory picks a file reader by type, and that reader
 * returns a file's text. Without a configuration file the framework falls back to built-in
 * defaults. The web reader retries, shown here against a local TCP server that drops the first
 * connection and answers the second with a minimal HTTP response.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using QuaroFen.ConfigReaders;
using QuaroFen.Configuration;
using Xunit;

namespace QuaroFen.Tests.Configuration
{
    public class ContentReaderTests
    {
        [Fact]
        public async Task FileReaderIsPickedByTypeAndReadsTheFile()
        {
            // A real temporary file is written so the reader goes through the file system.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<config/>");

            var reader = new ContentReaderFactory().GetContentReader(ConfigReaderType.File);

            Assert.Equal("<config/>", await reader.GetContentAsync(path));
            File.Delete(path);
        }

        [Fact]
        public void WithoutAConfigurationFileTheDefaultsApply()
        {
            var config = new FrameworkConfigurationFactory().Create();

            Assert.Equal("https://pacs-config.example:9002", config.PacsConfigService.ServerAddress);
            Assert.Equal(3, config.PacsConfigService.WebConfigRetryAttempts);
        }

        [Fact]
        public async Task WebReaderRetriesUntilTheServerAnswers()
        {
            // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint to
            // build the URL.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var server = Task.Run(async () =>
            {
                // The first connection is accepted and closed at once, so the reader's first
                // request gets no response and has to try again.
                using (var refused = await listener.AcceptTcpClientAsync())
                {
                    // First attempt: the connection is dropped without an answer.
                }
                using (var client = await listener.AcceptTcpClientAsync())
                using (var stream = client.GetStream())
                {
                    var buffer = new byte[4096];
                    // One read is enough to take in the request; its content is not checked.
                    await stream.ReadAsync(buffer, 0, buffer.Length);
                    var body = Encoding.ASCII.GetBytes("content of /settings");
                    // Content-Length and Connection: close tell the client where the body ends.
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(head, 0, head.Length);
                    await stream.WriteAsync(body, 0, body.Length);
                }
            });

            // The path is passed separately from the base address given to the constructor.
            var content = await new WebReader("http://127.0.0.1:" + port).GetContentAsync("/settings");

            Assert.Equal("content of /settings", content);
            // Awaiting the server task surfaces any exception thrown on the server side.
            await server;
            listener.Stop();
        }
    }
}
