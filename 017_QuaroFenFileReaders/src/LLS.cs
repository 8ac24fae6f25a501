/*
 * Parses a text listing with section, symbol-table and disassembly parts into SymbolItem entries
 * that can be looked up by name or address. Header lines choose which handler receives the lines
 * after them. Symbol-table rows each add an entry, and disassembly lines fill in the section and
 * data of the symbol labelled above them. Once all lines are read, the list is sorted by address
 * through CompareTo and zero-length entries are dropped; lookups return copies.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace QuaroFen.FileReaders {
    /// <summary>
    /// One symbol: its address range, its flag letters, its owning section, and its data as hex
    /// text gathered from the disassembly.
    /// </summary>
    public class SymbolItem : IComparable {

        /// <summary>
        /// Address of the symbol.
        /// </summary>
        public uint Address;

        /// <summary>
        /// Number of bytes of the symbol.
        /// </summary>
        public int Length;

        /// <summary>
        /// Name of the symbol.
        /// </summary>
        public string Name = "";

        /// <summary>
        /// Symbol Data contents.
        /// </summary>
        public string Data = "";

        /// <summary>
        /// Symbol Section contents.
        /// </summary>
        public string Section = "";

        /// <summary>
        /// Symbol Flags contents.
        /// </summary>
        public string Flags = "";

        /// <summary>
        /// Copies every field, so a caller can change a FindSymbol result without altering the
        /// reader's list.
        /// </summary>
        public SymbolItem(SymbolItem sym) {
            Name = sym.Name;
            Address = sym.Address;
            Length = sym.Length;
            Data = sym.Data;
            Section = sym.Section;
            Flags = sym.Flags;
        }

        public SymbolItem() { }

        /// <summary>
        /// Returns true if the symbol is a Function.
        /// </summary>
        public bool IsFunction {
            // Flags is the flag column with its spaces removed, so each check is a substring test
            // and case matters: F marks a function and f marks a file.
            get { return Flags.Contains("F"); }
        }

        /// <summary>
        /// Returns true if the symbol is a Object.
        /// </summary>
        public bool IsObject {
            get { return Flags.Contains("O"); }
        }

        /// <summary>
        /// Returns true if the symbol refers to a File.
        /// </summary>
        public bool IsFile {
            get { return Flags.Contains("f"); }
        }

        /// <summary>
        /// Returns true if it is a Local symbol.
        /// </summary>
        public bool IsLocal {
            get { return Flags.Contains("l"); }
        }

        /// <summary>
        /// Returns true if it is a Global symbol.
        /// </summary>
        public bool IsGlobal {
            get { return Flags.Contains("g"); }
        }

        #region IComparable Utilities

        /// <summary>
        /// Two symbols compare equal when their address ranges overlap, with a zero length counted
        /// as one byte; otherwise the symbol lying wholly lower sorts first. For a symbol at 0x100
        /// with length 8 and a probe at 0x104 with length 0, neither test holds, so the result is
        /// 0.
        /// </summary>
        public int CompareTo(object obj) {
            SymbolItem other = (SymbolItem)obj;
            if (other.Address + Math.Max(other.Length, 1) <= Address) {
                return 1;
            }
            if ((other.Address >= Address + Math.Max(Length, 1))) {
                return -1;
            }
            return 0;
        }

        #endregion

        public override string ToString() {
            return String.Format("Name[{0}] Address[0x{1:X4}] Length[{2}] Section[{3}] Flags[{4}] Data[{5}]", Name, Address, Length, Section, Flags, Data);
        }


    }

    /// <summary>
    /// Utility class to handle reading and parsing a *.lls file containing target access data.
    /// </summary>
    public class LlsFileReader {

        #region Data Members

        private const string SECTIONS = "Sections:";

        private const string SYM_TABLE = "SYMBOL TABLE:";

        private const string DISASSEMBLY = "Disassembly of section ";

        private List<SymbolItem> _symItems;

        /// <summary>
        /// The symbol whose disassembly block is being read; a label line sets it and a blank line
        /// clears it.
        /// </summary>
        private SymbolItem _currentSym;

        private int _lineNum;

        private string _currentSection;

        /// <summary>
        /// Holds SECTIONS, SYM_TABLE, DISASSEMBLY or an empty string, and keeps it until the next
        /// header line; an empty value makes ordinary lines be skipped.
        /// </summary>
        private string _currentHandler;

        /// <summary>
        /// A disassembly header that contains any of these substrings has its section skipped.
        /// </summary>
        private string[] DISASSEMBLY_IGNORE = new string[] { ".debug_", ".bss", ".comment", ".ARM.attributes" };

        #endregion

        #region Constructors

        public LlsFileReader() {
            _symItems = new List<SymbolItem>();
            _currentSym = null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Parses the contents of a *.lls file.
        /// </summary>
        /// <param name="filePath">The file to parse.</param>
        public void Load(string filePath) {
            Guard.Against<ArgumentException>(!File.Exists(filePath), String.Format("File : {0} does not exist.", filePath));

            // Resets the list and the parsing state so the same reader can be loaded again.
            _symItems.Clear();
            _lineNum = 0;
            _currentSection = "";
            _currentHandler = "";

            using (FileStream fstream = new FileStream(filePath, FileMode.Open)) {
                using (StreamReader reader = new StreamReader(fstream)) {
                    while (!reader.EndOfStream) {
                        string line = reader.ReadLine();
                        // Header lines are tested before dispatch, so a header line never reaches
                        // a handler.
                        if (line.Contains(SECTIONS)) {
                            _currentHandler = SECTIONS;
                        } else
                            if (line.Contains(SYM_TABLE)) {
                                _currentHandler = SYM_TABLE;
                            } else
                                if (line.Contains(DISASSEMBLY)) {
                                    // TrimStart drops leading characters found anywhere in the
                                    // marker text, and then colons and spaces are removed, so
                                    // "Disassembly of section .text:" yields ".text".
                                    _currentSection = this.StringRemove(line.TrimStart(DISASSEMBLY.ToCharArray()), new char[] { ':', ' ' });
                                    if (IgnoreSection(line)) {
                                        _currentHandler = "";
                                    } else {
                                        _currentHandler = DISASSEMBLY;
                                    }
                                } else {
                                    switch (_currentHandler) {
                                        // Lines under the sections header are read but not used.
                                        case SECTIONS:
                                            break;
                                        case SYM_TABLE:
                                            HandleSymTable(line);
                                            break;
                                        case DISASSEMBLY:
                                            HandleDisassembly(line);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                        _lineNum++;
                    }
                    // Sorting by address is required for the binary search in FindSymbol(uint).
                    _symItems.Sort();
                    FilterSymbolList();
                }
            }
        }

        /// <summary>
        /// Matches a symbol by its name.
        /// </summary>
        /// <param name="name">The name of the symbol to find.</param>
        /// <returns>Returns the target SymbolItem if found, otherwise null.</returns>
        public SymbolItem FindSymbol(string name) {
            // A linear search that copies the first match in address order.
            SymbolItem sym = _symItems.Find((SymbolItem s) => {
                return s.Name == name;
            });
            if (sym == null) {
                return null;
            }
            return new SymbolItem(sym);
        }

        /// <summary>
        /// Matches a symbol by its address.
        /// </summary>
        /// <param name="address">The address of the symbol to find.</param>
        /// <returns>Returns the target SymbolItem if found, otherwise null.</returns>
        public SymbolItem FindSymbol(uint address) {
            // A zero-length probe matches any symbol whose range covers the address; for example,
            // 0x104 finds a symbol at 0x100 with length 8.
            SymbolItem sym = new SymbolItem();
            sym.Address = address;

            int index = _symItems.BinarySearch(sym);
            if (index < 0) {
                return null;
            }
            return new SymbolItem(_symItems[index]);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Reads a fixed-layout row: eight address characters, seven flag characters, then the
        /// section, hex length and name separated by spaces. Rows shorter than 15 characters are
        /// skipped.
        /// </summary>
        private void HandleSymTable(string line) {
            if (line.Length < 15) {
                return;
            }
            line = line.Replace("\t", " ");
            string str;
            SymbolItem item = new SymbolItem();

            str = line.Substring(0, 8);
            // For the row "00000100 g     F .text\t00000010 main", the address characters are
            // trimmed away, the flags become "gF", and the split gives length 0x10 = 16 and the
            // name "main".
            line = line.TrimStart(str.ToCharArray()).Trim();
            item.Address = UInt32.Parse(str.Trim(), System.Globalization.NumberStyles.HexNumber);

            str = line.Substring(0, 7);
            line = line.TrimStart(str.ToCharArray());
            item.Flags = str.Replace(" ", "");

            string[] sections = line.Split(' ');
            item.Length = (int)UInt32.Parse(sections[1].Trim(), System.Globalization.NumberStyles.HexNumber);
            item.Name = sections[2].Trim();

            _symItems.Add(item);
        }

        /// <summary>
        /// A blank line ends a symbol's block. A symbol whose table length was 0 takes its length
        /// from the collected hex, so 12 characters give 6 bytes.
        /// </summary>
        private void HandleDisassembly(string line) {
            if (line == "") {
                if ((_currentSym != null) && (_currentSym.Length == 0) && (_currentSym.Data.Length > 0)) {
                   _currentSym.Length = _currentSym.Data.Length/2;
                }
                _currentSym = null;
                return;
            }
            // A label line such as "00000100 <main>:" selects the symbol with that address and
            // name. Each label must match a symbol-table entry; otherwise _currentSym is null when
            // Section is set.
            if (line.Contains(">:")) {
                string[] segs = line.Split(' ');
                UInt32 addr = UInt32.Parse(segs[0], System.Globalization.NumberStyles.HexNumber);
                string name = this.StringRemove(segs[1], new char[] { '<', '>', ':', ' ' });
                _currentSym = _symItems.Find((SymbolItem s) => {
                    return (s.Address == addr && s.Name == name);
                });
                _currentSym.Section = _currentSection;
                return;
            }
            // Instruction lines carry hex words in their second tab-separated field. A 4-character
            // word has its two bytes swapped and an 8-character word has its four bytes reversed,
            // so "2001" appends "0120" and "12345678" appends "78563412"; words of other lengths
            // are appended unchanged.
            if (line.Contains(':')) {
                string[] data = line.Split('\t');
                data = data[1].Split(' ');
                foreach (string s in data) {
                    string swap = s;
               
                    if (s.Length == 4) {
                        swap = s.Substring(2, 2) + s.Substring(0, 2);
                    } else
                        if (s.Length == 8) {
                            swap = s.Substring(6, 2) + s.Substring(4, 2) + s.Substring(2, 2) + s.Substring(0, 2);
                        }
                    _currentSym.Data += swap;
                }
            }
        }

        private bool IgnoreSection(string line) {
            return (from s in DISASSEMBLY_IGNORE
                    where line.Contains(s) select s).Any();
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries not yet visited, and drops
        /// symbols whose length is still 0 after the disassembly pass.
        /// </summary>
        private void FilterSymbolList() {
            for (int i = (_symItems.Count - 1); i >= 0; i--) {
                if (_symItems[i].Length == 0) {
                    _symItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes every occurrence of each listed character.
        /// </summary>
        private string StringRemove(string str, char[] cs) {
            foreach (char c in cs) {
                str = str.Replace(c.ToString(), "");
            }
            return str;
        }

        #endregion
    }
}
