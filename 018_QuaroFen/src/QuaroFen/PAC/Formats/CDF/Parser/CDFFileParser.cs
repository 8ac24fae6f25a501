/*
 * Loads a line-based format definition into header values, eight field definitions, and the
 * output, fixed and parity bit masks that CdfBasedPacsGenerator walks position by position.
 * LoadFile fills everything in one pass and joins the 48, 96 and 144 mask blocks into full masks;
 * afterwards all values are read-only through properties. FieldDefinition parses one field line
 * and derives its bit count lazily by counting its tag letter in the owner's full output mask.
 */
using System;

namespace QuaroFen.PAC.Formats.CDF.Parser
{
	public class CDFFileParser
	{
		/// <summary>
		/// One definition per tag letter 'A' to 'H', and eight parity masks per block.
		/// </summary>
		public const int MaxFieldsCount = 8;

		public CDFFileParser()
		{
		}

		/// <summary>
		/// Reads a format definition file, one entry per line (trimmed): 0 customer name,
		/// 1 creation date, 2 template revision, 5 customer number, 6 active fields count,
		/// 7 card number field, 8 active parity count, 9 offset, 10 card style flag, 11 reserved,
		/// 12 to 19 the field definitions 'A' to 'H' (blank when undefined), then blocks of ten
		/// mask lines (output, fixed, eight parity) at 20 (48 bits), 30 (up to 96) and 40 (up to 144).
		/// The full masks join the blocks present.
		/// </summary>
		public static CDFFileParser LoadFile(string filePath)
		{
			string[] lines = System.IO.File.ReadAllLines(filePath);
			for (int i = 0; i < lines.Length; i++)
				lines[i] = lines[i].Trim();

			CDFFileParser format = new CDFFileParser();
			format.customerName = lines[0];
			// The date is parsed with the invariant culture, so the result does not depend on
			// regional settings.
			format.creationDate = DateTime.Parse(lines[1], System.Globalization.CultureInfo.InvariantCulture);
			format.templateRevision = lines[2];
			format.customerNumber = UInt32.Parse(lines[5]);
			format.activeFieldsCount = Int32.Parse(lines[6]);
			format.cardNrField = lines[7];
			format.activeParityCount = Int32.Parse(lines[8]);
			format.offset = lines[9];
			format.cardStyleFlag = Int32.Parse(lines[10]);
			format.reserve11 = lines[11];

			format.fieldsDefinition = new FieldDefinition[MaxFieldsCount];
			for (int i = 0; i < MaxFieldsCount; i++)
				format.fieldsDefinition[i] = new FieldDefinition(format, i, lines[12 + i]);

			format.outputBitMask48 = lines[20];
			format.fixedBitMask48 = lines[21];
			format.parityBitMask48 = ReadParityMasks(lines, 22);
			// The 96 and 144 blocks are optional: a short file or an empty first line skips the
			// block and leaves its strings null.
			if (lines.Length > 30 && lines[30] != string.Empty)
			{
				format.outputBitMaskEx96 = lines[30];
				format.fixedBitMaskEx96 = lines[31];
				format.parityBitMaskEx96 = ReadParityMasks(lines, 32);
			}
			if (lines.Length > 40 && lines[40] != string.Empty)
			{
				format.outputBitMaskEx144 = lines[40];
				format.fixedBitMaskEx144 = lines[41];
				format.parityBitMaskEx144 = ReadParityMasks(lines, 42);
			}

			// Concatenating null adds nothing in C#, so with no optional blocks the full masks
			// equal the 48 block.
			format.outputBitMask = format.outputBitMask48 + format.outputBitMaskEx96 + format.outputBitMaskEx144;
			format.fixedBitMask = format.fixedBitMask48 + format.fixedBitMaskEx96 + format.fixedBitMaskEx144;
			format.parityBitMask = new string[MaxFieldsCount];
			for (int i = 0; i < MaxFieldsCount; i++)
			{
				// Parity mask i of each present block is joined into one mask covering all
				// positions, matching the joined output mask.
				format.parityBitMask[i] = format.parityBitMask48[i]
					+ (format.parityBitMaskEx96 == null ? null : format.parityBitMaskEx96[i])
					+ (format.parityBitMaskEx144 == null ? null : format.parityBitMaskEx144[i]);
			}
			return format;
		}

		static string[] ReadParityMasks(string[] lines, int first)
		{
			string[] masks = new string[MaxFieldsCount];
			for (int i = 0; i < MaxFieldsCount; i++)
				masks[i] = lines[first + i];
			return masks;
		}

		#region Header Section

		public string CustomerName
		{
			get { return this.customerName; }
		}
		string customerName;

		public DateTime CreationDate
		{
			get { return this.creationDate; }
		}
		DateTime creationDate;

		public string TemplateRevision
		{
			get { return this.templateRevision; }
		}
		string templateRevision;

		public uint CustomerNumber
		{
			get { return this.customerNumber; }
		}
		uint customerNumber;

		public int ActiveFieldsCount
		{
			get { return this.activeFieldsCount; }
		}
		int activeFieldsCount;

		public string CardNrField
		{
			get { return this.cardNrField; }
		}
		string cardNrField;

		public int ActiveParityCount
		{
			get { return this.activeParityCount; }
		}
		int activeParityCount;

		/// <summary>
		/// Counts positions used by either the output or the fixed mask, plus one. With 35 used
		/// positions this gives 36; ByteLength then returns 36 / 8 = 4 plus 1 for the remainder,
		/// which is 5 bytes, and NibbleLength returns 10.
		/// </summary>
		public int BitCount
		{
			get
			{
				int bitCount = 0;
				for (int i = 0; i < outputBitMask.Length; i++)
				{
					if (outputBitMask[i] != '.' || fixedBitMask[i] != '.')
						bitCount++;
				}
				return bitCount + 1;
			}
		}

		public int ByteLength
		{
			get
			{
				int bitCount = BitCount;
				return (bitCount / 8) + ((bitCount % 8) == 0 ? 0 : 1);
			}
		}

		public int NibbleLength
		{
			get
			{
				return ByteLength * 2;
			}
		}

		public string Offset
		{
			get { return this.offset; }
		}
		string offset;

		public int CardStyleFlag
		{
			get { return this.cardStyleFlag; }
		}
		int cardStyleFlag;

		public string Reserve11
		{
			get { return this.reserve11; }
		}
		string reserve11;
		#endregion Header Section

		#region Field Sections

		/// <summary>
		/// All the field values, RawValue and Size defined
		/// </summary>
		public FieldDefinition[] FieldsDefinition
		{
			get { return this.fieldsDefinition; }
		}
		FieldDefinition[] fieldsDefinition;

		/// <summary>
		/// Maps a tag letter to its slot by subtracting 'A', so 'C' gives index 2. Lowercase
		/// letters and characters past 'H' fall outside 0 to 7 and raise an Error through
		/// HandleException; if that returns, the method yields null.
		/// </summary>
		public FieldDefinition GetFieldDefinition(char fieldTag)
		{
			int baseTag = 'A';
			int fieldTagInt = fieldTag;
			int fieldIndex = fieldTagInt - baseTag;

			if (fieldIndex >= 0 && fieldIndex < fieldsDefinition.Length)
			{
				return fieldsDefinition[fieldIndex];
			}
			CdfException cdfException = new CdfException("Unkown field tag for field definition", CdfExceptionType.Error);
			cdfException.Data["Field tag"] = fieldTag;
			CdfException.HandleException(cdfException);
			return null;
		}

		#endregion Field Sections
		#region Mask Sections
		public string OutputBitMask
		{
			get { return this.outputBitMask; }
		}
		string outputBitMask;

		public string FixedBitMask
		{
			get { return this.fixedBitMask; }
		}
		string fixedBitMask;

		public string[] ParityBitMask
		{
			get { return this.parityBitMask; }
		}
		string[] parityBitMask;

		/// <summary>
		/// One field slot holding a label, an inclusive value range, a bit direction and an
		/// encoding type, parsed from a comma-separated line.
		/// </summary>
		public class FieldDefinition
		{
			public FieldDefinition(CDFFileParser pc3CustomerFormat, int index, string definition)
			{
				this.pc3CustomerFormat = pc3CustomerFormat;
				// A blank line returns before Init, so the slot stays undefined with Index 0 and a
				// null Label.
				if (string.IsNullOrEmpty(definition))
				{
					this.isDefined = false;
					return;
				}
				// Tokens are label, minimum, maximum, direction and type, in that order; at least
				// five are required.
				string[] tokens = definition.Split(',');
				Init(index, tokens[0], tokens[1], tokens[2], tokens[3], tokens[4]);
			}

			public FieldDefinition(CDFFileParser pc3CustomerFormat, int index, string label, string minval, string maxval, string direction, string type)
			{
				this.pc3CustomerFormat = pc3CustomerFormat;
				Init(index, label, minval, maxval, direction, type);
			}

			public int Index
			{
				get { return this.index; }
			}

			/// <summary>
			/// Derived from Index: index 0 gives 'A' and index 7 gives 'H'.
			/// </summary>
			public char FieldTag
			{
				get
				{
					int position = 'A' + this.index;
					char defValue = (char)position;
					return defValue;
				}
			}

			public bool IsDefined
			{
				get { return this.isDefined; }
				set { isDefined = value; }
			}

			public string Label
			{
				get { return this.label; }
			}

			public ulong Minval
			{
				get { return this.minval; }
			}

			public ulong Maxval
			{
				get { return this.maxval; }
			}

			public TDirection Direction
			{
				get { return this.direction; }
			}

			public TType Type
			{
				get { return this.type; }
			}

			public int BitCount
			{
				get
				{
					// count the number of tag in the output bit stream
					if (-1 == this.bitCount)
					{
						this.bitCount = 0;
						char currentTag = this.FieldTag;
						for (int i = 0; i < pc3CustomerFormat.OutputBitMask.Length; i++)
						{
							if (pc3CustomerFormat.OutputBitMask[i] == currentTag)
							{
								this.bitCount++;
							}
						}
					}
					return this.bitCount;
				}
			}

			protected void Init(int index, string label, string minval, string maxval, string direction, string type)
			{
				this.index = index;
				// An empty label marks the field undefined and skips parsing of the remaining
				// tokens.
				if (string.IsNullOrEmpty(label))
				{
					this.isDefined = false;
					this.label = string.Empty;
					return;
				}
				this.label = label;
				this.minval = UInt64.Parse(minval);
				this.maxval = UInt64.Parse(maxval);
				// Enum.Parse is case-sensitive here, so direction and type must be written exactly
				// as the member names, such as MSB or BIN.
				this.direction = (TDirection)Enum.Parse(typeof(TDirection), direction);
				this.type = (TType)Enum.Parse(typeof(TType), type);
				this.isDefined = true;
			}

			CDFFileParser pc3CustomerFormat;
			bool isDefined;
			int index;
			string label;
			UInt64 minval;
			UInt64 maxval;

			TDirection direction;
			TType type;

			int bitCount = -1;

			public enum TDirection
			{
				LSB,
				MSB
			}

			/// <summary>
			/// CdfBasedPacsGenerator encodes only BIN, BCD and MSD and decodes only BIN. The other
			/// members parse but reach its unhandled-type branches.
			/// </summary>
			public enum TType
			{
				BIN,
				BCD,
				HEX,
				MSD,
				MSH,
				MS1
			}
		}

		/// <summary>
		/// The 48 block is always present; the Ex96 and Ex144 properties are null when LoadFile
		/// found no such block.
		/// </summary>
		public string OutputBitMask48
		{
			get { return this.outputBitMask48; }
		}
		string outputBitMask48;

		public string FixedBitMask48
		{
			get { return this.fixedBitMask48; }
		}
		string fixedBitMask48;

		public string[] ParityBitMask48
		{
			get { return this.parityBitMask48; }
		}
		string[] parityBitMask48;

		public string OutputBitMaskEx96
		{
			get { return this.outputBitMaskEx96; }
		}
		string outputBitMaskEx96;

		public string FixedBitMaskEx96
		{
			get { return this.fixedBitMaskEx96; }
		}
		string fixedBitMaskEx96;

		public string[] ParityBitMaskEx96
		{
			get { return this.parityBitMaskEx96; }
		}
		string[] parityBitMaskEx96;

		public string OutputBitMaskEx144
		{
			get { return this.outputBitMaskEx144; }
		}
		string outputBitMaskEx144;

		public string FixedBitMaskEx144
		{
			get { return this.fixedBitMaskEx144; }
		}
		string fixedBitMaskEx144;

		public string[] ParityBitMaskEx144
		{
			get { return this.parityBitMaskEx144; }
		}
		string[] parityBitMaskEx144;

		#endregion Mask Sections
	}
}
