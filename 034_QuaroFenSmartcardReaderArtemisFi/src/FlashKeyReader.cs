/*
 * Reads a file line by line until it finds the key marker line. The next line, with its spaces
 * removed, becomes Key. If there is no marker, Key is left as it was.
 */
using System;
using System.IO;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware {
    public class FlashKeyReader {

        public string Key { get; private set; }

        public void Load(string filePath) {
            Guard.Against<ArgumentException>(!File.Exists(filePath),
                string.Format("File : {0} does not exist.", filePath));

            using (StreamReader sr = new StreamReader(filePath)) {

                string line;
                while (!sr.EndOfStream) {
                    line = sr.ReadLine();
                    if (line == "-----BEGIN SECRET KEY-----") {
                        Key = sr.ReadLine().Replace(" ", "");
                        break;
                    }
                }
            }
        }

    }
}
