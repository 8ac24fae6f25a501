/*
 * Turns a line-oriented CDF card format description into a BER-encoded ASN.1 PACFormat structure.
 * The constructor reads the file into a list of trimmed lines. CheckCdfFileRules validates that
 * list by fixed entry positions. The private Convert(ArrayList) then derives field masks, constant
 * bits and parity bits into a Hashtable keyed by name, and Convert(Hashtable) maps that table onto
 * the ASN.1 Format object, which the encoder turns into a hex string kept in ber. Public Convert
 * runs the check first unless an earlier check completed, and every output member needs Convert to
 * have run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using org.bn.types;

namespace QuaroFen.PAC.Formats
{
    /// <summary>
    /// Holds one parsed CDF file for its whole lifetime: the lines are read once in the
    /// constructor, while ber is replaced each time Convert runs.
    /// </summary>
    public class CDFtoBEREncoder : IDisposable
    {
        /// <summary>
        /// Reads and trims every line now, so a missing file or a misplaced blank line fails here.
        /// Content rules are not applied until the check runs.
        /// </summary>
        public CDFtoBEREncoder(string cdfFilepath)
        {
            cdfFile = ReadCdfFile(cdfFilepath);
        }

        /// <summary>
        /// A rule violation escapes as an exception before cdfFileChecked is set, so a failed check
        /// leaves the object unchecked and Convert will run the check again. consoleDisplay is
        /// stored in display and decides whether the progress messages are printed.
        /// </summary>
        public void PerformCDFFileConsistencyCheck(bool consoleDisplay)
        { 
            CheckCdfFileRules(cdfFile, consoleDisplay);
            cdfFileChecked = true;
        }

        public void Convert()
        {
            // Runs the check silently when the caller has not, because the conversion indexes into
            // entries and identity rows on the assumption that they follow the layout the check
            // enforces.
            if (cdfFileChecked == false)
            {
                PerformCDFFileConsistencyCheck(false);
            }

            // Two steps: the line list becomes a name-keyed Hashtable of derived masks and values,
            // and that table becomes the ASN.1 Format object.
            Hashtable outputStruct = Convert(cdfFile);
            QuaroFen.Asn1.PACFormat.Format asn1Struct = Convert(outputStruct);
            // The encoder result is kept as a string of hex digits; BerEndodedByteArray turns it
            // into bytes with Util.HexStringToByteArray.
            ber = QuaroFen.Asn1.Encoder.Encode(asn1Struct);
        }   

        /// <summary>
        /// Returns the string from the last Convert; ber stays null until then, and the guard is
        /// given that null test.
        /// </summary>
        public string BerEndodedString
        {
            get
            {
                Guard.Against<InvalidOperationException>(ber == null, "please call Convert() first");
                return ber;
            }
        }


        /// <summary>
        /// Converts ber through Util.HexStringToByteArray on every access rather than keeping the
        /// bytes.
        /// </summary>
        public byte[] BerEndodedByteArray 
        {
            get
            {
                Guard.Against<InvalidOperationException>(ber == null, "please call Convert() first");
                return Util.HexStringToByteArray(ber);
            }
        }

        /// <summary>
        /// FileMode.Create replaces an existing file of that name, and only the raw encoded bytes
        /// are written.
        /// </summary>
        public void GenerateBinaryFile(string outfile)
        {
            byte[] b = BerEndodedByteArray;

            using (FileStream file = new FileStream(outfile, FileMode.Create))                
                file.Write(b, 0, b.Length);                            
        }  

        /// <summary>
        /// Writes the encoding as a comma-separated list of 0xNN literals, leaving out the first
        /// three bytes.
        /// </summary>
        public void GenerateCodeArrayTextFile(string outfile)
        {
            byte[] data = BerEndodedByteArray;

            using (StreamWriter file = new StreamWriter(outfile))
            {
                // Starting at index 3 means data[0] to data[2] are never written; an array of
                // three or fewer bytes yields an empty file.
                for (int i = 3; i < data.Length; i++)
                {                                 
                    file.Write("0x" + data[i].ToString("X2"));

                    // No separator follows the last byte, so the text ends in a literal; every
                    // other line ends in ", ".
                    if (i != data.Length - 1)
                        file.Write(", ");

                    // The break comes after indices 8, 16, 24 and so on, so the first line holds
                    // bytes 3 to 8 (six values) and later lines hold eight. Example: 12 bytes give
                    // a line with bytes 3 to 8 and a second line with bytes 9 to 11.
                    if (i % 8 == 0)                                           
                        file.WriteLine();                                             
                }
            }
        }

        #region  Private methods and helpers

        /// <summary>
        /// Writes an empty line, subject to the same display flag.
        /// </summary>
        private void Display()
        {
            Display("");
        }

        private void Display(string msg)
        {                      
            // display is set only by CheckCdfFileRules, so messages appear only when the check was
            // started with consoleDisplay true.
            if (display)
                Console.WriteLine(msg);                
        }

        /// <summary>
        /// Maps each '0' or '1' to one boolean in the same position; any other character, '.'
        /// included, throws, so callers must strip or translate other characters first. Example:
        /// "0110" gives false, true, true, false.
        /// </summary>
        private bool[] StrToBinArray(string str)
        {
            bool[] output = new bool[str.Length];

            for (int i = 0; i < str.Length; i++)                            
                switch (str[i])
                {
                    case '0':
                        output[i] = false;
                        break;
                    case '1':
                        output[i] = true;
                        break;
                    default:
                        throw new Exception("cdf file error, should not happen");                                               

                }
            
            return output;
        }

        /// <summary>
        /// Reads entries by fixed position: 0 is the description, 5 the reader output, 6 the number
        /// of lettered fields, 7 the card number letter, 8 the parity count, 10 the card style
        /// size, 12 onward the field definitions and 20 to 49 the identity rows. Identity rows have
        /// their leading unused columns removed and are then turned into masks of one character per
        /// bit.
        /// </summary>
        private Hashtable Convert(ArrayList cdfFile)
        {
            Hashtable outputStruct = new Hashtable();

            outputStruct["FormatDescription"] = (string)cdfFile[0];
            outputStruct["ReaderOutput"] = Int32.Parse((string)cdfFile[5]);           

            // numFields decides both how many definition entries are read and which letters, from
            // A upward, are turned into masks.
            int numFields = Int32.Parse((string)cdfFile[6]);
            char cardNumFlag = ((string)cdfFile[7])[0];
            // The check requires entry 8 to equal both the number of P columns in identity row 0
            // and the number of rows carrying E or O.
            int parCount = Int32.Parse((string)cdfFile[8]);       

            CdfField[] fieldData = new CdfField[numFields];            
            for (int i = 0; i < numFields; i++)
            {
                // Definitions are comma separated, with the name first and then the start and end
                // values; only these first three parts are used here.
                string field = (string)cdfFile[12 + i];              

                string[] arr = field.Split(',');

                // Parsing as decimal first means a value too large for long is reported with the
                // field name rather than as a bare parse failure.
                decimal from = Decimal.Parse(arr[1]);
                decimal to = Decimal.Parse(arr[2]);
                
                fieldData[i].FieldName = arr[0];

                try
                {
                    // The explicit decimal-to-long conversion throws OverflowException outside the
                    // long range, and any fraction is truncated toward zero.
                    fieldData[i].StartValue = (long)from;
                }
                catch (OverflowException)
                {
                    throw new Exception(fieldData[i].FieldName + " field: given number max value " + from +  " can not be represented as long");               
                }


                try
                {
                    fieldData[i].EndValue = (long)to;
                }
                catch (OverflowException)
                {
                    throw new Exception(fieldData[i].FieldName + " field: given number max value " + to + " can not be represented as long");               
                }
                
            }

            // One ASN.1 field per lettered field and per parity row; a constant field, if there is
            // one, is counted further down.
            outputStruct["FieldCount"] = numFields + parCount;
            
            long cardStyleFlags = Int64.Parse((string)cdfFile[9], System.Globalization.NumberStyles.HexNumber);
            // The length is entry 10 plus one, and only the last entry is true. Example: entry 10
            // of "2" gives {false, false, true}.
            bool[] cardStyleArr = new bool[Int32.Parse((string)cdfFile[10]) + 1];
            cardStyleArr[cardStyleArr.Length - 1] = true;

            outputStruct["CardStyle"] = cardStyleArr;

            string cardFlag = (string)cdfFile[11];
                   
            ArrayList tempIndentData = new ArrayList(10);

            // Identity row i joins entries 20+i, 30+i and 40+i, so a wide layout can be split over
            // up to three blocks of ten entries. Only the second and third blocks may be missing:
            // when the ArrayList indexer throws ArgumentOutOfRangeException for them, an empty
            // string is used instead, while a missing entry in the first block throws.
            if(cdfFile.Count > 20)
                for (int i = 0; i < 10; i++) // creating 10 bit strings from the identity fields part. we will then remove excess bits
                {
                    string firstDigit = (string)cdfFile[20 + i];

                    string middleDigit;
                    try
                    {
                        middleDigit = (string)cdfFile[30 + i];
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        middleDigit = String.Empty;
                    }

                    string lastDigit;
                    try
                    {
                       lastDigit = (string)cdfFile[40 + i];
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        lastDigit = String.Empty;
                    }

                    // Example: entries "..PAAA" and "ABBB" with no third block give the row
                    // "..PAAAABBB".
                    string bits = firstDigit + middleDigit + lastDigit;

                    tempIndentData.Add(bits);
                }                      

            // Row 0's full length counts every column, including leading '.' columns that carry no
            // bit.
            int totalBitsBinField = ((string)tempIndentData[0]).Length; // total bits for the binary value of the given card number (totalBitsBinField)

            // look for the leftmost P in any of the lines                          
            uint foundFirst = (uint)((string)tempIndentData[0]).IndexOfAny(new char[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'P' });
            // foundFirst is the first column in row 0 that holds a field letter or P, and
            // foundSecond is the first fixed bit in row 1. Casting -1 to uint turns a miss into
            // uint.MaxValue, so Math.Min picks whichever one was found.
            uint foundSecond = (uint)((string)tempIndentData[1]).IndexOfAny(new char[] { '0', '1' });

            // The unchecked minus one and plus one cancel, so the leading columns removed equal
            // the first used column, even when that column is 0 and the subtraction wraps.
            uint firstP = unchecked(Math.Min(foundFirst, foundSecond) - 1);
            // Example: row 0 "..PAAAABBBBP" has 12 columns and first used column 2, and row 1
            // holds no fixed bits, so LengthInBits is 12 - 2 = 10.
            int bitsLongestField = (int)(totalBitsBinField - unchecked(firstP + 1));

            outputStruct["LengthInBits"] = bitsLongestField;     // total bits with leading zeros (totalBitsBinField)

            // Removes the same number of leading columns (2 in the example) from all ten rows, so
            // every mask built below starts at the first used column.
            for (int i = 0; i < tempIndentData.Count; i++)
                tempIndentData[i] = ((string)tempIndentData[i]).Remove(0, totalBitsBinField - bitsLongestField);         

            // get rid of any excess bits                              

            for (int i = 0; i < numFields; i++)
            {
                // Field i is named by the letter 'A' + i, so fields 0 to 7 correspond to A to H.
                char fieldLetter = (char)(65 + i);          // 65 is "A"

                // CardNumberFieldIndex is set only when the card number letter is one of the first
                // numFields letters; Convert(Hashtable) unboxes it and needs it to be present.
                if (fieldLetter == cardNumFlag)                
                    outputStruct["CardNumberFieldIndex"] = i;                

                // The mask keeps the full trimmed width of row 0, with '1' where row 0 holds this
                // field's letter and '0' elsewhere. Example: the trimmed row "PAAAABBBBP" gives
                // "0111100000" for A and "0000011110" for B.
                StringBuilder binIndentString = new StringBuilder((string)tempIndentData[0]);

                for (int j = 0; j < binIndentString.Length; j++)                
                    if (binIndentString[j] != fieldLetter)
                        binIndentString[j] = '0';                    
                    else
                        binIndentString[j] = '1';

                fieldData[i].Mask = binIndentString.ToString();                
            }

            outputStruct["NumericFields"] = fieldData;

            // process the constant and parity fields

            StringBuilder constFieldIndex = new StringBuilder((string)tempIndentData[1]);

            // Row 1 becomes the constant mask: each '0' or '1' column becomes '1', each '.'
            // becomes '0', and other characters are left as they are. Example: "..10......" gives
            // "0011000000".
            for (int i = 0; i < constFieldIndex.Length; i++)
            {                
                if (constFieldIndex[i] == '0' || constFieldIndex[i] == '1')                                        
                    constFieldIndex[i] = '1';                
                else if (constFieldIndex[i] == '.')                
                    constFieldIndex[i] = '0';                
            }

            string constMask = constFieldIndex.ToString();

            // The constant field is added only when row 1 has at least one fixed bit;
            // Convert(Hashtable) detects it by whether the ConstValue key is present.
            if (constMask.IndexOf('1') != -1)
            {
                // there is at last 1 constant field bit, we need to store the constMask and constValue               

                outputStruct["FieldCount"] = (int)outputStruct["FieldCount"] + 1;
                outputStruct["ConstMask"] = constMask;

                string constValue = string.Empty;

                // The value keeps only the fixed bits in column order, so its length equals the
                // number of '1's in the mask. In the example it is "10".
                for (int i = 0; i < ((string)tempIndentData[1]).Length; i++)                              
                    if (((string)tempIndentData[1])[i] == '0' || ((string)tempIndentData[1])[i] == '1')
                        constValue += ((string)tempIndentData[1])[i];
      
                outputStruct["ConstValue"] = constValue;
                
            }

            // process individual parity fields, we have to store as many whole fields as there are parity fields

            ParityBit[] parData = new ParityBit[parCount];

            // Parity rows are read in order from row 2, one for each counted parity field, so they
            // must come directly after the constant row.
            for (int i = 0; i < parCount; i++)
            {
                string parField = (string)tempIndentData[2 + i];

                bool parBitEvenY;
                int parBitPosZ;

                // E is tested first and marks even parity, O marks odd parity, and a row with
                // neither letter throws.
                if (parField.IndexOf('E') != -1)
                {
                    parBitEvenY = true;
                    parBitPosZ = parField.IndexOf('E');
                }
                else if (parField.IndexOf('O') != -1)
                {
                    parBitEvenY = false;
                    parBitPosZ = parField.IndexOf('O');
                }
                else
                    throw new InvalidDataException();

                // Position is the zero-based column of the E or O within the trimmed row.
                parData[i].Position = parBitPosZ;
                parData[i].IsEven = parBitEvenY;
                
                StringBuilder strBuilder = new StringBuilder(parField);
                // The parity bit's own column is set to '.' so that it becomes 0 and is left out
                // of its own mask.
                strBuilder[parBitPosZ] = '.'; 

                // 'X' marks a covered bit and becomes '1', '.' becomes '0', and any other
                // character throws. Example: "XXXXE....." gives Position 4, IsEven true and Mask
                // "1111000000".
                for (int j = 0; j < strBuilder.Length; j++)
                    switch (strBuilder[j])
                    {
                        case '.':
                            strBuilder[j] = '0';
                            break;                            
                        case 'X':
                            strBuilder[j] = '1';
                            break;
                        default:
                            throw new InvalidDataException();                           
                    }

                string parBinMask = strBuilder.ToString();
                parData[i].Mask = parBinMask;
            }

            outputStruct["ParFields"] = parData;

            return outputStruct;
        }

        // performs basic checks based on the SDK definition of the CDF file

        private void CheckCdfFileRules(ArrayList cdfFile, bool display)
        {
            // Stored in the field so that the Display calls here and any later ones follow the
            // caller's choice.
            this.display = display;

            try
            {
                // Entry 1 must parse as an integer below 13. A FormatException from Int32.Parse is
                // rethrown as InvalidDataException, and negative values pass.
                if (Int32.Parse((string)cdfFile[1]) >= 13)
                {
                    throw new InvalidDataException("manufacturer field value has to be lower than 13");
                }
            }
            catch (FormatException)
            {
                throw new InvalidDataException("manufacturer is not number");
            }

            try
            {
                // Entry 2 follows the same pattern with a limit below 32.
                if (Int32.Parse((string)cdfFile[2]) >= 32)                
                    throw new InvalidDataException("format version field has to be lower than 32");                                    
            }
            catch (FormatException)
            {
                throw new InvalidDataException("format version is not a number");
            }            

            Display("manufaturer: " + cdfFile[1] + "  formatVersion: " + cdfFile[2] + "  uniqueID: " + cdfFile[3]);

            // Entry 4 must begin with this prefix; string.StartsWith(string) compares using the
            // current culture.
            if (!((string)cdfFile[4]).StartsWith("com.example"))            
                throw new InvalidDataException("unique ID has to start with domain name");           

            Display("starts with domain name: " + cdfFile[4]);

            // Entry 5 may be at most 127. A non-numeric value throws FormatException, which is not
            // caught here.
            if(Int32.Parse((string)cdfFile[5]) > 127)
                throw new InvalidDataException("Reader Output Number must not exceed 127");       

            Display("reader output type: " + cdfFile[5]);

            int numOfFields = Int32.Parse((string)cdfFile[6]);

            // Entry 6 is the count of lettered fields, and zero is rejected.
            if (numOfFields == 0)
                throw new InvalidDataException("need at lease 1 A-H field");
          
            // make sure the necessary field are present, else throw

            for (int i = 0; i < numOfFields; i++)
            {
                // Each entry from 12 to 11 + count must be non-empty. ReadCdfFile keeps blank
                // lines among the first 21 entries, which is how an empty string can appear here.
                string ofs = (string)cdfFile[12 + i];

                if (ofs == null || ofs == String.Empty)                
                    throw new InvalidDataException("need at least 1 complete A-H field");
            }
                                        
            string cardStr = (string)cdfFile[7];

            // An empty entry 7 throws IndexOutOfRangeException here.
            char cardNumberFlag = cardStr[0];

            switch (cardNumberFlag)
            {
                // check if the field with the card number indeed exist

                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                case 'G':
                case 'H':

                    // Example: 'C' - 65 = 2, so the card number definition is entry 14.
                    int cardNumberIndex = cardNumberFlag - 65;

                    // make sure the fields are present

                    string tempOmpFields = (string)cdfFile[12 + cardNumberIndex];                    

                    if (tempOmpFields == null || tempOmpFields == String.Empty)                    
                        throw new InvalidDataException("chosen value for identity field that has card number does not exist");                   
                   
                    // The card field definition needs at least five comma-separated parts: name,
                    // start, end, alignment and signedness.
                    string[] omp = tempOmpFields.Split(',');

                    // Start and end are parsed only so that a non-numeric value throws here.
                    decimal from     = Decimal.Parse(omp[1]);
                    decimal to       = Decimal.Parse(omp[2]);

                    string alignment = omp[3];

                    // Alignment must be exactly "R" or "L".
                    if (alignment == null || alignment != "R" && alignment != "L")
                        throw new InvalidDataException("field align stuff should be defined for the card field");

                    string signed = omp[4];

                    // Signedness accepts "Signed" or "Unsigned", with either capitalization of the
                    // first letter.
                    if (signed == null || signed != "Signed" && signed != "Unsigned" && signed != "signed" && signed != "unsigned")
                        throw new InvalidDataException("is the field signed or unsigned?");                   
   
                    Display("card number is: " + tempOmpFields);

                    // Entry 8 may not exceed 8. It is also the exact number of P columns required
                    // in identity row 0 and of parity rows required below.
                    int cardSpace = Int32.Parse((string)cdfFile[8]);

                    if (cardSpace > 8)                    
                        throw new InvalidDataException("cdf puts 8-bit limit on digital card space");                                  

                    Display("extra bits between reader output and the first card number bit: " + cardSpace);
                    
                    // Entry 9 is read as hexadecimal, and a positive value only adds a blank line
                    // to the display output.
                    long cardStyleFlags = Int64.Parse((string)cdfFile[9], System.Globalization.NumberStyles.HexNumber);

                    if (cardStyleFlags > 0)
                        Display();                    

                    // 2^44 - 1
                    if (cardStyleFlags > 17592186044415L)
                        throw new InvalidDataException("card style could be at largest 2^44 - 1");

                    Display("card style flags are: " + cardStyleFlags.ToString("X"));

                    // check the last part

                    int parityCount = Int32.Parse((string)cdfFile[10]);

                    // Entry 10 accepts only 0, 1, 2 or 4: values above 99 get their own message,
                    // and other values fall to the default case. Convert uses the same entry to
                    // size the CardStyle bit array.
                    if (parityCount > 99)                    
                        throw new InvalidDataException("why so many parity bits?");                                         

                    Display("there are at least " + parityCount + " parity fields");

                    switch (parityCount)
                    {
                        case 0:
                            Display("this means there is no the parity field(s)");
                            break;
                        case 1:
                            Display("parity is only at end/begining of the cred (depending on which of 4 fields it is)");
                            break;
                        case 2:
                            Display("there are two parity bits, one parity for each half");
                            break;                        
                        case 3:
                            throw new InvalidDataException("3 doesnt exist, there should be either 2 field or four");                                                    
                        case 4:
                            Display("this means there are 4 parity bits");
                            break;                        
                        default:                           
                            throw new InvalidDataException("3 doesnt exist, there should be either 2 field or four");                                                     
                    }

                    string cardFlag = (string)cdfFile[11];                    

                    ArrayList tempIndentData = new ArrayList(10);

                    // Builds the same ten identity rows as Convert, with the same fallback for
                    // missing second and third blocks.
                    if(cdfFile.Count > 20)
                        for (int i = 0; i < 10; i++) // creating 10 bit strings from the identity fields part. we will then remove excess bits
                        {
                            string firstDigit = (string)cdfFile[20 + i];

                            string middleDigit;
                            try
                            {
                                middleDigit = (string)cdfFile[30 + i];
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                middleDigit = String.Empty;
                            }

                            string lastDigit;
                            try
                            {
                                lastDigit = (string)cdfFile[40 + i];
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                lastDigit = String.Empty;
                            }

                            string bits = firstDigit + middleDigit + lastDigit;

                            tempIndentData.Add(bits);
                        }

                    // The list holds either ten rows or none, so having fewer than 21 entries is
                    // rejected here.
                    if (tempIndentData.Count != 10)                                          
                        throw new InvalidDataException("must have 10 identity lines, otherwise unable to describe the format");                    

                    if (tempIndentData.Count == 0)                    
                        throw new InvalidDataException("must have identity lines");

                    // we need to see if it's the designated one for len
                    string cardNumberLine = (string)tempIndentData[0];

                    // Finds exactly cardSpace 'P' characters in row 0, starting each search one
                    // past the previous hit. Example: cardSpace 2 with the row "PAAAP" finds P at
                    // 0 and 4.
                    int posCounter = 0;

                    for (int i = 0; i < cardSpace; i++)
                    {
                        posCounter = cardNumberLine.IndexOf('P', posCounter);

                        if (posCounter == -1)                                                   
                            throw new InvalidDataException("identity field syntax borked; perhaps missing P");                                                  

                        posCounter++;
                    }                    
                                       
                    // After the loop posCounter sits one past the last P found, or at 0 when
                    // cardSpace is 0, so any later P means there are too many.
                    if (cardNumberLine.IndexOf('P', posCounter) != -1) // there is another P                    
                        throw new InvalidDataException("identity field syntax borked; too many P's");                                              

                    if (cardNumberLine.IndexOf('X') != -1)  // that does not mean anything                    
                        throw new InvalidDataException("1 cant exist in identity field only in mask");
                    
                    if (cardNumberLine.IndexOf('O') != -1) // that does not mean anything                    
                        throw new InvalidDataException("'O' cant exist in identity field only in mask");                    

                    if (cardNumberLine.IndexOf('0') != -1)  // that does not mean anything                    
                        throw new InvalidDataException("0 cant exist in identity field only in mask");
                    
                    if (cardNumberLine.IndexOf('1') != -1) // that does not mean anything                    
                        throw new InvalidDataException("1 cant exist in identity field only in mask");
                    
                    // Counts down once for each parity letter found and must end at exactly zero.
                    int checkParBit = cardSpace;

                    for (int i = 1; i < tempIndentData.Count; i++)
                    {
                        string line = (string)tempIndentData[i];

                        // check rest of field for errorns  
                        
                        if (i != 1)
                        {
                            // In rows 2 to 9, the columns that row 0 gives to the card number
                            // letter may hold only '.' or 'X'. A row shorter than row 0 throws
                            // IndexOutOfRangeException when indexed here.
                            for (int j = 0; j < cardNumberLine.Length; j++)
                            {
                                if (cardNumberLine[j] == cardNumberFlag)
                                {
                                    switch (line[j])
                                    {
                                        case '.':
                                            break;
                                        case 'X':
                                            break;
                                        default:
                                            throw new InvalidDataException("non P field Only '.' and 'X' are allowed");                                          
                                    }                                                                
                                } 
                            }

                            if (line.IndexOf('1') != -1)
                                throw new InvalidDataException();

                            if (line.IndexOf('0') != -1)
                                throw new InvalidDataException();                          

                            // LastIndexOf('O') != -1 is the same test as IndexOf here, so a row
                            // holding both E and O is rejected.
                            if (line.IndexOf('E') != -1 && line.LastIndexOf('O') != -1) //there's two different params in this line
                                throw new InvalidDataException();

                            if (line.IndexOf('E') == -1 && line.LastIndexOf('O') == -1)// the line is just blank(after ripping out legal letters)    
                            {
                                // A row with no E or O passes only if removing every "X." and
                                // then every '.' leaves nothing. "X.X.", "...." and an empty row
                                // pass. "XX.." is rejected.
                                string noOdd = line.Replace("X.", string.Empty).Replace(".", string.Empty);

                                if (noOdd != String.Empty)
                                    throw new InvalidDataException();
                            }                                                        

                            // count the number of parity bits
                            if (line.IndexOf('E') != -1)
                            {
                                // A second E in the same row is rejected; with the E-and-O test
                                // above, each row describes at most one parity bit.
                                if (line.LastIndexOf('E') != line.IndexOf('E'))
                                    throw new InvalidDataException();

                                checkParBit--;
                            }

                            if (line.IndexOf('O') != -1)
                            {
                                if (line.LastIndexOf('O') != line.IndexOf('O'))
                                    throw new InvalidDataException();

                                checkParBit--;
                            }
                        }
                        else // line[1], constant bits line
                        {
                            // constant field flag (T bit) must not be present
                            
                            if (line.IndexOf('X') != -1)                            
                                throw new InvalidDataException();                            

                            // The constant row may not hold X, E or O; its '0' and '1' characters
                            // become constant bits in Convert.
                            if (line.IndexOf('E') != -1)                            
                                throw new InvalidDataException();                                                             

                            if (line.IndexOf('O') != -1)                            
                                throw new InvalidDataException();                            
                        }
                        
                        // check illegal parameters
                        if (line.IndexOf('P') != -1)                       
                            throw new InvalidDataException();                                                  

                        // Field letters A to D, F and G, and P, are refused in rows 1 to 9.
                        if (line.IndexOf('A') != -1)                        
                            throw new InvalidDataException();                       
                        
                        if (line.IndexOf('B') != -1)                        
                            throw new InvalidDataException();                        

                        if (line.IndexOf('C') != -1)                        
                            throw new InvalidDataException();                        

                        if (line.IndexOf('D') != -1)                        
                            throw new InvalidDataException();                        

                        if (line.IndexOf('F') != -1)                        
                            throw new InvalidDataException();                        

                        if (line.IndexOf('G') != -1)                        
                            throw new InvalidDataException();                        
                    }


                    // Entry 8 must equal the number of rows with E or O, which is also how many
                    // rows Convert reads as parity rows.
                    if (checkParBit != 0)
                        throw new InvalidDataException("parity specified in field differs from the parity number specified in line #10 of .cdf file");
                                        
                    break;                

                default:
                    // A card number letter outside A to H ends the check.
                    throw new InvalidDataException("invalid card number field: " + cardNumberFlag);
            }

        }              

        /// <summary>
        /// Returns every line trimmed. The first 21 lines are kept even when blank, so their
        /// positions match the fixed layout. After that, blank lines are dropped, and once one is
        /// seen any later non-empty line throws InvalidDataException, so only trailing blank lines
        /// may follow the identity rows.
        /// </summary>
        private ArrayList ReadCdfFile(string filepath)
        {           
            // The guard is given the test that no file exists at the path, along with a message
            // naming it.
            Guard.Against<InvalidOperationException>(!File.Exists(filepath), "no such .cdf file: " + filepath);
                          
            ArrayList output = new ArrayList();

            using (StreamReader file = new StreamReader(filepath))
            {               
                bool newLine = false;

                while (!file.EndOfStream)
                {
                    string temp = file.ReadLine();

                    // Trimming means indentation in identity rows does not shift their columns.
                    temp = temp.Trim();

                    if (newLine && temp != String.Empty)                    
                        throw new InvalidDataException();                    

                    if (output.Count > 20) 
                    {
                        if (temp != String.Empty)                        
                            output.Add(temp);                        
                        else 
                            newLine = true;                        
                    }
                    else                                              
                        output.Add(temp);                    
                }
            }

            return output;
        }

        #endregion

        #region ASN1 stuff

        /// <summary>
        /// Fills exactly FieldCount Field slots in a fixed order: lettered fields first, then the
        /// constant field if one exists, then the parity fields.
        /// </summary>
        QuaroFen.Asn1.PACFormat.Format Convert(Hashtable outputStruct)
        {
            QuaroFen.Asn1.PACFormat.Format output = new QuaroFen.Asn1.PACFormat.Format();

            output.FormatDescription = (string)outputStruct["FormatDescription"];
            // These values were boxed as int, so they must be unboxed to int before widening to
            // long; casting the object straight to long would throw InvalidCastException.
            output.LengthInBits = (long)(int)outputStruct["LengthInBits"];
            output.NumberOfFields = (long)(int)outputStruct["FieldCount"];

            output.CardStyle = new QuaroFen.Asn1.PACFormat.CardStyle();
            output.CardStyle.Value = StrToAns1BitString((bool[])outputStruct["CardStyle"]);


            // List<T>(int) sets Capacity to FieldCount, and the loop fills that many empty Field
            // objects so that later code can assign by index.
            List<QuaroFen.Asn1.PACFormat.Field> list = new List<QuaroFen.Asn1.PACFormat.Field>((int)outputStruct["FieldCount"]);
            
            for (int i = 0; i < list.Capacity; i++)
                list.Add(new QuaroFen.Asn1.PACFormat.Field());            

            // fill in the numerical fields first

            CdfField[] fieldData = (CdfField[])outputStruct["NumericFields"];

            int counter = 0;
            for (; counter < fieldData.Length; counter++)
            {
                // Slot positions follow letter order, so slot 0 is A, slot 1 is B, and so on.
                list[counter].FieldName = fieldData[counter].FieldName;

                QuaroFen.Asn1.PACFormat.NumericField tempField = new QuaroFen.Asn1.PACFormat.NumericField();

                tempField.Value = new QuaroFen.Asn1.PACFormat.NumericFieldValue();
                tempField.Value.SequentialValues = new QuaroFen.Asn1.PACFormat.SequentialNumericValue();
                tempField.Value.SequentialValues.StartingValue = fieldData[counter].StartValue;
                tempField.Value.SequentialValues.EndingValue = fieldData[counter].EndValue;

                tempField.Layout = new QuaroFen.Asn1.PACFormat.FieldLayout();
                tempField.Layout.Mask = StrToAns1BitString(fieldData[counter].Mask);

               
                list[counter].FieldType = new QuaroFen.Asn1.PACFormat.FieldType();
               
                              
                // The lettered field named in entry 7 goes into the CardNumberField choice; every
                // other lettered field goes into NumericField with the same content.
                if (counter == (int)outputStruct["CardNumberFieldIndex"])                                    
                    list[counter].FieldType.CardNumberField = tempField;                 
                else
                    list[counter].FieldType.NumericField = tempField;      
            }

            // process the const field
            if (outputStruct["ConstValue"] != null)
            {
                // Hashtable returns null for an absent key, so this branch runs only when
                // Convert(ArrayList) found constant bits. The constant field takes the slot right
                // after the lettered fields, and counter then advances so the parity fields follow
                // it.
                list[counter].FieldName = "ConstField";

                QuaroFen.Asn1.PACFormat.ConstantField tempField = new QuaroFen.Asn1.PACFormat.ConstantField();
                tempField.Layout = new QuaroFen.Asn1.PACFormat.FieldLayout();
                tempField.Layout.Mask = StrToAns1BitString((string)outputStruct["ConstMask"]);
                tempField.Value = StrToAns1BitString((string)outputStruct["ConstValue"]);

                list[counter].FieldType = new QuaroFen.Asn1.PACFormat.FieldType();
               
                list[counter].FieldType.ConstantField = tempField;

                counter++;
            }

            // handle the parity bits
            
            ParityBit[] parData = (ParityBit[])outputStruct["ParFields"];
            
            for (int i=0; i<parData.Length; i++)
            {
                // Parity fields are numbered from 1 and placed at counter + i, which accounts for
                // whether a constant field was inserted.
                list[counter + i].FieldName = "ParityField" + (i+1).ToString();

                QuaroFen.Asn1.PACFormat.ParityField tempField = new QuaroFen.Asn1.PACFormat.ParityField();

                // true came from an E in the row, and false from an O.
                tempField.BitParity = parData[i].IsEven;
                tempField.BitPosition = parData[i].Position;

                tempField.Layout = new QuaroFen.Asn1.PACFormat.FieldLayout();
                tempField.Layout.Mask = StrToAns1BitString(parData[i].Mask);

                list[counter + i].FieldType = new QuaroFen.Asn1.PACFormat.FieldType();               

                list[counter + i].FieldType.ParityField = tempField;                
            }
                                                
            output.ReaderOutput = (long)(int)outputStruct["ReaderOutput"];
            output.Fields = list;
                        
            return output;
        }

        /// <summary>
        /// Packs the booleans with Util.BooleanArrayToByteArray and records how many bits of the
        /// last byte are padding. Example: if 10 bits are packed into 2 bytes, TrailBitsCnt is 16 -
        /// 10 = 6.
        /// </summary>
        private BitString StrToAns1BitString(bool[] bitValue)
        {
           BitString outBitStr = new BitString();
                                                            
            outBitStr.Value = Util.BooleanArrayToByteArray(bitValue, false);                        
            outBitStr.TrailBitsCnt = outBitStr.Value.Length*8 - bitValue.Length; 

            return outBitStr;
        }

        /// <summary>
        /// Drops trailing '.' characters, then requires the rest to be only '0' and '1'. Masks
        /// built in Convert(ArrayList) are already all digits, so their trailing zeros are kept and
        /// count as bits.
        /// </summary>
        private BitString StrToAns1BitString(string bitValue)
        {            
            while (bitValue.EndsWith("."))
                bitValue = bitValue.Substring(0, bitValue.Length - 1);

           return StrToAns1BitString(StrToBinArray(bitValue));
        }
        #endregion
               

        #region IDisposable
        /// <summary>
        /// One per lettered field: the name and value range from its definition entry, and its mask
        /// from identity row 0.
        /// </summary>
        struct CdfField
        {
            public string FieldName;

            public long StartValue;
            public long EndValue;

            public string Mask;
        }
        
        /// <summary>
        /// One per parity row: the zero-based column of the parity bit, even (true) or odd (false),
        /// and the mask of the bits it covers.
        /// </summary>
        struct ParityBit
        {
            public int Position;
            public bool IsEven;
            public string Mask;
        }

        /// <summary>
        /// Only sets the flag; the file streams used elsewhere are closed by their own using
        /// blocks.
        /// </summary>
        public void Dispose()
        {
            // don't want to dispose if we disposed of it already
            if (!disposed) {               
                disposed = true;
            }
        }

        /// <summary>
        /// The finalizer calls Dispose, which only sets the flag.
        /// </summary>
        ~CDFtoBEREncoder()
        {
            Dispose();
        }

        #endregion
        
        #region vars

        /// <summary>
        /// Trimmed lines of the CDF file by position, set once in the constructor and read by the
        /// check and both conversion steps.
        /// </summary>
        private ArrayList cdfFile;
      
        /// <summary>
        /// Set by CheckCdfFileRules and read by Display.
        /// </summary>
        private bool display;
        /// <summary>
        /// Set only after a check completes without throwing.
        /// </summary>
        private bool cdfFileChecked;
        /// <summary>
        /// Hex string from the last Convert, null until then; the output members test for null.
        /// </summary>
        private string ber;
        private bool disposed;

        #endregion
    }
}
