/*
 * Turns a set of named field values into a hex programming string laid out by a CDFFileParser
 * format, and decodes such a string back into field values. GetProgrammingData first validates the
 * values. It then places each field's bits at the positions its tag occupies in the output mask,
 * overlays fixed bits, computes parity bits, and sets a leading bit and optionally the customer
 * number. Finally it hex-encodes the bits from position 4 onward. CalculateFieldsValue walks the
 * same mask the other way to rebuild BIN field values into the shared Fields dictionary, and can
 * re-encode them to confirm the round trip. Bit buffers, counters and the MSD and BCD caches are
 * instance fields reused by every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.PAC.Formats.CDF.Parser;
using FieldDefinition = QuaroFen.PAC.Formats.CDF.Parser.CDFFileParser.FieldDefinition;

namespace QuaroFen.PAC.Formats.CDF
{
	public class CdfBasedPacsGenerator
	{
		#region Properties


		/// <summary>
		/// When true, GetProgrammingData overwrites bits 4 to 10 with the seven-bit customer number
		/// from the format. It defaults to true unless a constructor taking a flag sets it
		/// otherwise.
		/// </summary>
		public bool AddCustomerCode
		{
			get { return addCustomerCode; }
			set { addCustomerCode = value; }
		}

		/// <summary>
		/// The format that every encode and decode call reads. The parameterless and flag-only
		/// constructors leave it null, so it must be assigned before GetProgrammingData,
		/// CalculateFieldsValue or the index and tag overloads of AddValue.
		/// </summary>
		public CDFFileParser Pc3CustomerFormat
		{
			get { return fileDefinition; }
			set { fileDefinition = value; }
		}

		/// <summary>
		/// Exposes the live value dictionary keyed by field label, the same one AddValue fills and
		/// CalculateFieldsValue overwrites.
		/// </summary>
		public Dictionary<string, ulong> Fields
		{
			get { return fields; }
		}

		#endregion Properties
		#region Fields

		/// <summary>
		/// Working bit image where index i corresponds to position i of the format masks. 144
		/// matches the largest combined mask, so positions past a shorter mask stay false.
		/// </summary>
		bool[] bits = new bool[144];
		/// <summary>
		/// For each field index 0 to 7, counts how many of that field's bits have been placed or
		/// read so far during the current mask walk.
		/// </summary>
		int[] fieldsCounters = new int[8];
		bool addCustomerCode = true;

		/// <summary>
		/// Receives the hex output; it is reset and refilled on each GetProgrammingData call.
		/// </summary>
		StringBuilder bitStream = new StringBuilder(11);
		Dictionary<string, ulong> fields = new Dictionary<string, ulong>(8);
		CDFFileParser fileDefinition;

		/// <summary>
		/// Scratch lists for CalculateFieldsValue holding the decoded bytes and their bits; both
		/// are cleared at the start of each call.
		/// </summary>
		List<byte> bytes = new List<byte>(6);
		List<bool> bitStreamList = new List<bool>(48);
		/// <summary>
		/// Accumulates each field's value by index while decoding.
		/// </summary>
		ulong[] fieldsValues = new ulong[8];
		/// <summary>
		/// Leading zeros are trimmed from both strings before the round-trip comparison, so
		/// differences in zero padding are ignored.
		/// </summary>
		char[] trimmedCharacters = new char[] { '0' };

		#endregion Fields
		#region Constructors
		/// <summary>
		/// Constructs a CdfBasedPacsGenerator instance from a PC3 customer format object.
		/// </summary>
		/// <param name="CdfFileDefinition">CDFFileParser object defining the customer format</param>
		/// <param name="addCustomerCode">Indicates if the PC3 format code should be added in the PAC</param>
		public CdfBasedPacsGenerator(CDFFileParser CdfFileDefinition, bool addCustomerCode)
		{
			this.fileDefinition = CdfFileDefinition;
			this.addCustomerCode = addCustomerCode;
		}

		/// <summary>
		/// Constructs a CdfBasedPacsGenerator instance from a PC3 customer format.
		/// By default <see cref="AddCustomerCode"/> is set to true.
		/// </summary>
		/// <param name="CdfFileDefinition">CDFFileParser object defining the customer format</param>
		public CdfBasedPacsGenerator(CDFFileParser CdfFileDefinition)
		{
			this.fileDefinition = CdfFileDefinition;
			addCustomerCode = true;
		}

		/// <summary>
		/// Constructs an <see cref="CdfBasedPacsGenerator"/> instance from a CDF file.
		/// By default <see cref="AddCustomerCode"/> is set to true.
		/// </summary>
		/// <param name="CdfFilePathAndName">Path and name of the CDF file defining the customer format</param>
		public CdfBasedPacsGenerator(string CdfFilePathAndName)
		{
			fileDefinition = CDFFileParser.LoadFile(CdfFilePathAndName);
			addCustomerCode = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CdfBasedPacsGenerator"/> class.
		/// By default <see cref="AddCustomerCode"/> is set to true.
		/// </summary>
		public CdfBasedPacsGenerator()
		{
			addCustomerCode = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CdfBasedPacsGenerator"/> class.
		/// </summary>
		/// <param name="addCustomerCode">Indicates if the PC3 format code should be added in the PAC</param>
		public CdfBasedPacsGenerator(bool addCustomerCode)
		{
			this.addCustomerCode = addCustomerCode;
		}

		#endregion Constructors
		#region Public Members

		/// <summary>
		/// Removes all values, so a later GetProgrammingData reports every defined field as missing
		/// through CheckFieldsValue.
		/// </summary>
		public void ClearValues()
		{
			fields.Clear();
		}

		/// <summary>
		/// Stores or overwrites a value under any key. Nothing checks that the key is a defined
		/// field label, and only defined labels are read when encoding.
		/// </summary>
		public void AddValue(string key, ulong value)
		{
			fields[key] = value;
		}

		/// <summary>
		/// Resolves the field at slot 0 to 7 of FieldsDefinition to its label. An undefined slot
		/// throws a plain Exception rather than a CdfException.
		/// </summary>
		public void AddValue(int index, ulong value)
		{
			if (false == fileDefinition.FieldsDefinition[index].IsDefined)
			{
				throw new Exception("Field index \"" + fileDefinition.CustomerName + "\" " + index + " has not been defined !");
			}
			string key = fileDefinition.FieldsDefinition[index].Label;
			fields[key] = value;
		}

		/// <summary>
		/// Same as the index overload, except the field is named by its tag letter 'A' to 'H' and
		/// resolved through GetFieldDefinition.
		/// </summary>
		public void AddValue(char parameter, ulong value)
		{
			if (false == fileDefinition.GetFieldDefinition(parameter).IsDefined)
			{
				throw new Exception("Field index \"" + fileDefinition.CustomerName + "\" '" + parameter + "' has not been defined !");
			}
			string key = fileDefinition.GetFieldDefinition(parameter).Label;
			fields[key] = value;
		}

		/// <summary>
		/// Builds the string in a fixed order: field bits, then fixed bits that override them, then
		/// parity over that result, then the leading bit and customer number. Because the last two
		/// are written after parity, a parity mask that lists their positions sees the values those
		/// positions held before.
		/// </summary>
		public string GetProgrammingData()
		{
			if (fileDefinition == null)
			{
				CdfException.Throw("No PC3 customer format is defined. Please set the 'Pc3CustomerFormat' property before calling this method", CdfExceptionType.Fatal);
			}

			#region Prepare bits

			// set all bits to false
			for (int i = 0; i < bits.Length; i++)
				bits[i] = false;

			// All counters set to 0
			for (int i = 0; i < fieldsCounters.Length; i++)
				fieldsCounters[i] = 0;

			// Clear lookup tables
			msdBits.Clear();
			// Both caches are keyed by field label only, not by value, so they are emptied on
			// every call. Otherwise a field whose value changed since the last call would reuse
			// its old digit bits.
			bcdBits.Clear();

			#endregion Prepare bits

			// Every defined field is range-checked before the walk below reads fields[label],
			// which needs a value for each defined field.
			CheckFieldsValue();

			// let's populate our bit table
			bitStream.Length = 0;
			// At each mask position, the tag letter names the field whose next bit belongs there.
			// '.' marks an unused position and 'P' a parity position filled later.
			for (int i = 0; i < fileDefinition.OutputBitMask.Length; i++)
			{
				char fieldTag = fileDefinition.OutputBitMask[i];
				switch (fieldTag)
				{
					case '.':
						continue;
					case 'P':
						continue; // skip parity bits, we'll get back to them after
				}
				FieldDefinition fieldDef = fileDefinition.GetFieldDefinition(fieldTag);
				if (true == fieldDef.IsDefined)
				{
					if (fieldDef.Type == FieldDefinition.TType.BIN)
					{
						ulong fieldValue = fields[fieldDef.Label];
						ELBETO.Sys.BitOrdering bitOrder = fieldDef.Direction == FieldDefinition.TDirection.MSB ? ELBETO.Sys.BitOrdering.BigEndian : ELBETO.Sys.BitOrdering.LittleEndian;
						// Asks GetBitValue for bit number counter of the BitCount-bit value, with
						// the field's Direction choosing BigEndian for MSB or LittleEndian for
						// LSB.
						bits[i] = ELBETO.Sys.BitConverterEx.GetBitValue(fieldsCounters[fieldDef.Index], fieldDef.BitCount, fieldValue, bitOrder);
					}
					else if (fieldDef.Type == FieldDefinition.TType.MSD)
					{
						ulong decValue = fields[fieldDef.Label];
						bool[] msdFieldBits = CalculateMsdBits(decValue, fieldDef);
						// The whole digit bit array is fetched, from the cache after the field's
						// first position, and the counter selects which of its bits lands here.
						bool msdFieldBit = msdFieldBits[fieldsCounters[fieldDef.Index]];

						bits[i] = msdFieldBit;
					}
					else if (fieldDef.Type == FieldDefinition.TType.BCD)
					{
						ulong decValue = fields[fieldDef.Label];
						bool[] bcdFieldBits = CalculateBcdBits(decValue, fieldDef);
						bool bcdFieldBit = bcdFieldBits[fieldsCounters[fieldDef.Index]];

						bits[i] = bcdFieldBit;
					}
					else
					{
						// Types other than BIN, MSD and BCD, such as HEX, reach this branch.
						CdfException cdfEx = new CdfException("\"" + fileDefinition.CustomerName + "\"" +" Unhandeled field type", CdfExceptionType.Fatal);
						cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
						cdfEx.Data["Field label"] = fieldDef.Label;
						cdfEx.Data["Field type"] = fieldDef.Type.ToString();
						CdfException.HandleException(cdfEx);
					}
					// Counters advance only for defined fields, so the third 'A' in the mask
					// receives bit 2 of field A.
					fieldsCounters[fieldDef.Index]++;
				}
			}

			// Inject fixed bits
			for (int i = 0; i < fileDefinition.FixedBitMask.Length; i++)
			{
				// Applied after the field bits, so a '0' or '1' in the fixed mask wins over any
				// field bit at the same position. Any other character leaves the bit as it is.
				char fixedTag = fileDefinition.FixedBitMask[i];
				if (fixedTag != '.')
				{
					if (fixedTag == '0')
					{
						bits[i] = false;
					}
					else if (fixedTag == '1')
					{
						bits[i] = true;
					}
				}
			}

			// let's populate our parity bits
			for (int i = 0; i < fileDefinition.ActiveParityCount; i++)
			{
				// Only the first ActiveParityCount masks are used. In each mask, E or O marks
				// where the result goes and whether parity is even or odd. Each X position is
				// XORed in using bits already set above, including earlier parity results.
				string parity = fileDefinition.ParityBitMask[i];

				int paritybitIndex = -1;
				bool isEven = true;
				int parityBitValue = -1;

				for (int j = 0; j < parity.Length; j++)
				{
					char fillerTag = parity[j];
					switch (fillerTag)
					{
						case '.':
							continue;
						case 'E':
						case 'e':
							paritybitIndex = j;
							isEven = true;
							continue;
						case 'O':
						case 'o':
							paritybitIndex = j;
							isEven = false;
							break;
						case 'X':
						case 'x':
							// The first X seeds the value and later ones XOR into it, so
							// parityBitValue ends as 1 when an odd number of X positions are set.
							if (parityBitValue == -1)
								parityBitValue = bits[j] ? 1 : 0;
							else
								parityBitValue ^= bits[j] ? 1 : 0;
							break;
					}
				}
				// Odd parity inverts the XOR result. With no X positions the value stays -1, which
				// yields false for even parity and true for odd.
				if (false == isEven)
				{
					parityBitValue = parityBitValue > 0 ? 0 : 1;
				}
				// Each mask must contain an E or O marker; without one the index stays -1 and this
				// assignment throws.
				bits[paritybitIndex] = parityBitValue > 0 ? true : false;
			}

			// Set the leading bit
			if (fileDefinition.CustomerNumber == 82)
			{
				// Customer number 82 has its leading bit fixed at position 11, just after the
				// customer code positions 4 to 10.
				bits[11] = true;
			}
			else
			{
				for (int i = 0; i < fileDefinition.OutputBitMask.Length; i++)
				{
					char tagBit = fileDefinition.OutputBitMask[i];
					char fixedTag = fileDefinition.FixedBitMask[i];
					if (tagBit != '.' ||
						fixedTag != '.')
					{
						// Otherwise the leading bit goes one position before the first position
						// used by the output or fixed mask. For example, if that first position is
						// 12, bit 11 is set. The first used position must therefore be at least 1.
						int tagBitIndex = i - 1;
						bits[tagBitIndex] = true;
						break;
					}
				}
			}

			// let's add the customer number if needed
			if (addCustomerCode == true)
			{
				// The customer code is written after the leading bit, so it overwrites any leading
				// bit that falls in positions 4 to 10. Position i takes bit i - 4 of the seven-bit
				// customer number in BigEndian order.
				for (int i = 4; i < 11; i++)
				{
					bits[i] = ELBETO.Sys.BitConverterEx.GetBitValue((i - 4), 7, fileDefinition.CustomerNumber, ELBETO.Sys.BitOrdering.BigEndian);
				}
			}

			// Convert BitStream to bytes
			byte[] data = ELBETO.Sys.BitConverterEx.ToBytes(bits, 4, fileDefinition.OutputBitMask.Length - 4);
			// The hex text is then cut to its last 35, 23 or 11 digits depending on format size.
			// 35 digits hold 140 bits, which is 144 mask positions less the four skipped; likewise
			// 23 digits cover 96 positions and 11 digits cover 48.
			ELBETO.Sys.HexConverter.ToStringBuilder(data, false, ref bitStream);
			// Keep only the significant nibbles
			if (null != fileDefinition.OutputBitMaskEx144)
				bitStream.Remove(0, (bitStream.Length - 35));
			else if (null != fileDefinition.OutputBitMaskEx96)
				bitStream.Remove(0, (bitStream.Length - 23));
			else
				bitStream.Remove(0, (bitStream.Length - 11));

			return bitStream.ToString();
		}

		/// <summary>
		/// Decodes a hex string in GetProgrammingData's layout back into field values, stored in
		/// Fields by label. Only BIN fields are decoded. With checkData, the values are re-encoded
		/// and compared to the input.
		/// </summary>
		public void CalculateFieldsValue(string data, bool checkData)
		{
			// Got byte stream
			bytes.Clear();
			ELBETO.Sys.HexConverter.GetBytes(data, bytes);

			// Converte bytes to bits
			bitStreamList.Clear();
			ELBETO.Sys.HexConverter.ToBitArray(bytes, bitStreamList);

			// Inject leading 0 if needed
			int nbLeadingBits = fileDefinition.OutputBitMask.Length - bitStreamList.Count;
			// Pads the front with false bits so the last decoded bit aligns with the last mask
			// position. When the input has more bits than the mask, nothing is added and bits past
			// the mask length are never read.
			for (int i = 0; i < nbLeadingBits; i++)
				bitStreamList.Insert(0, false);

			// reset counters
			for (int i = 0; i < 8; i++)
			{
				// Resets the counter and accumulator for all eight field indexes.
				fieldsCounters[i] = 0;
				fieldsValues[i] = 0;
			}

			for (int i = 0; i < fileDefinition.OutputBitMask.Length; i++)
			{
				char fieldTag = fileDefinition.OutputBitMask[i];
				switch (fieldTag)
				{
					case '.':
						continue;
					case 'P':
						continue;
				}

				ulong bitValue = (ulong)(bitStreamList[i] ? 1 : 0);

				// The field is looked up without an IsDefined check; only defined fields are
				// copied into Fields below.
				FieldDefinition fieldDef = fileDefinition.GetFieldDefinition(fieldTag);
				if (fieldDef.Type == FieldDefinition.TType.BIN)
				{
					if (fieldDef.Direction == FieldDefinition.TDirection.MSB)
					{
						// With MSB, the first bit read for a field becomes its top bit. For
						// BitCount 3 and bits 1,1,0 the shifts are 2,1,0, giving 6.
						ulong tweakedValue = bitValue << (fieldDef.BitCount - fieldsCounters[fieldDef.Index] - 1);
						fieldsValues[fieldDef.Index] |= tweakedValue;
						fieldsCounters[fieldDef.Index] += 1;
					}
					else
					{
						// With LSB, the first bit read becomes bit 0, so the same bits 1,1,0 give
						// 3.
						ulong tweakedValue = bitValue << fieldsCounters[fieldDef.Index];
						fieldsValues[fieldDef.Index] |= tweakedValue;
						fieldsCounters[fieldDef.Index] += 1;
					}
				}
				else
				{
					// Any non-BIN type, including MSD, reaches this branch.
					CdfException cdfEx = new CdfException("Handling BCD type not yet implemented", CdfExceptionType.Fatal);
					cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
					cdfEx.Data["Field label"] = fieldDef.Label;
					cdfEx.Data["Field type"] = fieldDef.Type.ToString();
					CdfException.HandleException(cdfEx);
				}
			}
			// Copies decoded values only for defined fields among the first ActiveFieldsCount
			// definitions, replacing any values set earlier under those labels.
			for (int i = 0; i < fileDefinition.ActiveFieldsCount; i++)
			{
				FieldDefinition fieldDef = fileDefinition.FieldsDefinition[i];
				if (fieldDef.IsDefined)
				{
					fields[fieldDef.Label] = fieldsValues[fieldDef.Index];
				}
			}

			if (checkData)
			{
				// Verify if we obtain back the same data
				string dataBack = GetProgrammingData();
				// Re-encoding also regenerates the fixed, parity, leading and customer bits. Input
				// that disagrees with the format at those positions is therefore reported here,
				// alongside out-of-range values reported by CheckFieldsValue.
				if (dataBack.TrimStart(trimmedCharacters) != data.TrimStart(trimmedCharacters))
				{
					CdfException cdfEx = new CdfException("Transformation from fields to bits is not reversible!", CdfExceptionType.Warning);
					cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
					cdfEx.Data["Obtained data"] = dataBack;
					cdfEx.Data["Initial data"] = data;
					foreach (KeyValuePair<string, ulong> kv in fields)
					{
						cdfEx.Data["Field: " + kv.Key] = kv.Value;
					}
					CdfException.HandleException(cdfEx);
				}
			}
		}

		#endregion Public Members
		#region Protected Members

		// To avoid repetitive computation we'll keep msd calculation
		// look-up table.
		protected Dictionary<string, bool[]> msdBits = new Dictionary<string, bool[]>();

		/// <summary>
		/// Encodes a decimal value as five bits per digit, with the least significant digit in the
		/// last group. Each group holds four digit bits followed by a bit computed by
		/// CalculateOddParity over those four. The result is cached per label until the next
		/// GetProgrammingData call clears the cache.
		/// </summary>
		protected bool[] CalculateMsdBits(ulong decValue, FieldDefinition fd)
		{
			// MSD are always built in big endian
			ELBETO.Sys.BitOrdering bitOrder = fd.Direction == FieldDefinition.TDirection.MSB ? ELBETO.Sys.BitOrdering.BigEndian : ELBETO.Sys.BitOrdering.LittleEndian;
			if (bitOrder != ELBETO.Sys.BitOrdering.BigEndian)
			{
				CdfException cdfEx = new CdfException("MSD field must always be MSB oriented", CdfExceptionType.Fatal);
				cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
				cdfEx.Data["Field label"] = fd.Label;
				cdfEx.Data["Field type"] = fd.Type.ToString();
				CdfException.HandleException(cdfEx);
			}

			bool[] msdBits = null;
			if (false == this.msdBits.ContainsKey(fd.Label))
			{
				msdBits = new bool[fd.BitCount];
				if ((fd.BitCount % 5) != 0)
				{
					CdfException cdfEx = new CdfException("MSD bit count not multiple of 5 not implemented", CdfExceptionType.Fatal);
					cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
					cdfEx.Data["Field label"] = fd.Label;
					cdfEx.Data["Field type"] = fd.Type.ToString();
					CdfException.HandleException(cdfEx);
				}
				// Each pass peels off one decimal digit. For 47, the first pass takes 47 % 10 = 7
				// and leaves 40; the second takes 40 % 100 = 40, then 40 / 10 = 4.
				int nbNibbles = fd.BitCount / 5;
				ulong power10 = 10;
				for (int i = 0; i < nbNibbles; i++)
				{
					ulong nibbleValue = decValue % power10;
					decValue -= nibbleValue;
					nibbleValue /= power10 / 10;
					power10 *= 10;
					for (int j = 0; j < 4; j++)
					{
						// For BitCount 10, digit 0 fills positions 5 to 8 with its parity at 9,
						// and digit 1 fills positions 0 to 3 with its parity at 4.
						int nibbleBitIndex = msdBits.Length - ((i + 1) * 5) + j;
						bool nibbleBaseValue = ELBETO.Sys.BitConverterEx.GetBitValue(j, 4, nibbleValue, ELBETO.Sys.BitOrdering.LittleEndian);
						msdBits[nibbleBitIndex] = nibbleBaseValue;
					}
					int parityIndex = msdBits.Length - 1 - (i * 5);
					int parityStart = parityIndex - 4;
					bool parityValue = ELBETO.Sys.BitConverterEx.CalculateOddParity(msdBits, parityStart, 4) == 0 ? false : true;
					msdBits[parityIndex] = parityValue;
				}
				this.msdBits[fd.Label] = msdBits;
			}
			else
			{
				msdBits = this.msdBits[fd.Label];
			}
			return msdBits;
		}

		// To avoid repetitive computation we'll keep bcd calculation
		// in look-up table.
		protected Dictionary<string, bool[]> bcdBits = new Dictionary<string, bool[]>();
		/// <summary>
		/// Works like CalculateMsdBits but uses four bits per digit and no parity, with digit bits
		/// taken from GetBitValue in BigEndian order. For 47 in eight bits, the 7 fills positions 4
		/// to 7 and the 4 fills positions 0 to 3.
		/// </summary>
		protected bool[] CalculateBcdBits(ulong decValue, FieldDefinition fd)
		{
			// BCD are always built in big endian
			ELBETO.Sys.BitOrdering bitOrder = fd.Direction == FieldDefinition.TDirection.MSB ? ELBETO.Sys.BitOrdering.BigEndian : ELBETO.Sys.BitOrdering.LittleEndian;
			if (bitOrder != ELBETO.Sys.BitOrdering.BigEndian)
			{
				CdfException cdfEx = new CdfException("BCD field must always be MSB oriented", CdfExceptionType.Fatal);
				cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
				cdfEx.Data["Field label"] = fd.Label;
				cdfEx.Data["Field type"] = fd.Type.ToString();
				CdfException.HandleException(cdfEx);
			}

			bool[] bcdBits = null;
			if (false == this.bcdBits.ContainsKey(fd.Label))
			{
				if ((fd.BitCount % 4) != 0)
				{
					CdfException cdfEx = new CdfException("BCD bit count not multiple of 4 not implemented", CdfExceptionType.Fatal);
					cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
					cdfEx.Data["Field label"] = fd.Label;
					cdfEx.Data["Field type"] = fd.Type.ToString();
					CdfException.HandleException(cdfEx);
				}
				bcdBits = new bool[fd.BitCount];
				int nbNibbles = fd.BitCount / 4;
				ulong power10 = 10;
				for (int i = 0; i < nbNibbles; i++)
				{
					ulong nibbleValue = decValue % power10;
					decValue -= nibbleValue;
					nibbleValue /= power10 / 10;
					power10 *= 10;
					for (int j = 0; j < 4; j++)
					{
						int nibbleBitIndex = bcdBits.Length - ((i + 1) * 4) + j;
						bool nibbleBaseValue = ELBETO.Sys.BitConverterEx.GetBitValue(j, 4, nibbleValue, ELBETO.Sys.BitOrdering.BigEndian);
						bcdBits[nibbleBitIndex] = nibbleBaseValue;
					}
				}
				this.bcdBits[fd.Label] = bcdBits;
			}
			else
			{
				bcdBits = this.bcdBits[fd.Label];
			}
			return bcdBits;
		}

		/// <summary>
		/// Raises an Error through CdfException.HandleException for each defined field that has no
		/// value, or whose value lies outside the inclusive range Minval to Maxval. Undefined
		/// fields and extra keys are ignored.
		/// </summary>
		protected void CheckFieldsValue()
		{
			// Check if all the values are valid
			foreach (FieldDefinition fd in fileDefinition.FieldsDefinition)
			{
				if (fd.IsDefined)
				{
					if (fields.ContainsKey(fd.Label))
					{
						ulong fieldValue = fields[fd.Label];
						if (fieldValue < fd.Minval || fieldValue > fd.Maxval)
						{
							CdfException cdfEx = new CdfException("Field value out of range", CdfExceptionType.Error);
							cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
							cdfEx.Data["Field label"] = fd.Label;
							cdfEx.Data["Field value"] = fieldValue;
							cdfEx.Data["Valid range"] = string.Format("[{0}-{1}]", fd.Minval, fd.Maxval);
							CdfException.HandleException(cdfEx);
						}
					}
					else
					{
						CdfException cdfEx = new CdfException("Missing value for defined field", CdfExceptionType.Error);
						cdfEx.Data["Customer name"] = fileDefinition.CustomerName;
						cdfEx.Data["Field label"] = fd.Label;
						CdfException.HandleException(cdfEx);
					}
				}
			}
		}
		#endregion Protected Members
	}
}
