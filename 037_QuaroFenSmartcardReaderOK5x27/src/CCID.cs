/*
 * Builds CCID command messages as hex strings, sends them through an IRawTransmit, and parses each
 * reply into a typed Reply object. Every public command formats its three type-specific bytes and
 * payload, then calls Send. Send prepends the message type, little-endian length, slot and a
 * rolling sequence number, pads the result to ten bytes, transmits it and checks the echoed
 * sequence. The caller then builds the matching Reply subclass, whose base constructor checks the
 * message type and throws CCIDException when the status marks a failed command. The sequence
 * counter is the only state shared between calls.
 */
using log4net;
using System;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
    public class CCID
    {
        /// <summary>
        /// Shared by all instances; used only for entry and exit tracing and for fatal transport
        /// failures.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CCID));

        /// <summary>
        /// Carries each hex command string to the reader and returns the reply as a hex string, or
        /// an empty string when there is no answer.
        /// </summary>
        private IRawTransmit transmitter;

        /// <summary>
        /// BitConverter emits the four bytes in machine order, so on a little-endian machine
        /// keeping the first numBytes*2 characters gives the low bytes, least significant first.
        /// For example, 7 with numBytes 4 gives "07000000", and 2 with numBytes 2 gives "0200". A
        /// numBytes above 4 makes Substring throw.
        /// </summary>
        private string IntToLEHexString( uint value, int numBytes )
        {
            byte[] data = BitConverter.GetBytes( value );
            string hexData = Util.ByteArrayToHexString( data );
            return hexData.Substring( 0, numBytes * 2 );
        }


        /// <summary>
        /// Parses the ten-byte header common to all replies; bytes 1-4, the length, are not read.
        /// </summary>
        public abstract class Reply
        {
            /// <summary>
            /// Read by the base constructor before any subclass constructor body runs, so overrides
            /// must return a constant.
            /// </summary>
            public virtual int MessageType => 0;

            public Reply( string raw )
            {
                // A reply shorter than ten bytes throws on indexing before any check.
                byte[] buf = Util.HexStringToByteArray( raw );
                if( buf[0] != MessageType )
                    throw new CCIDException( "Data block reply expected" );
                Slot = buf[5];
                Seq = buf[6];
                Status = buf[7];
                Error = buf[8];
                ChainParameter = buf[9];
                CheckErrors();
            }

            protected void CheckErrors()
            {
                // The top two bits of Status hold the command status. For example, 0x41 >> 6 is 1,
                // which is FAILED.
                if( Status >> 6 == (int)CommandStatus.FAILED )
                {
                    string errorString = Error.ToString( "X2" );
                    // Known codes are reported by name, so an error byte of 0xFE reads ICC_MUTE;
                    // unknown codes are shown as two hex digits.
                    if( Enum.IsDefined( typeof( Errors ), Error ) )
                        errorString = Enum.GetName( typeof( Errors ), Error );
                    throw new CCIDException( "CCID Command failed, error code " + errorString );
                }
            }


            public int Slot { get; set; }
            public int Seq { get; set; }
            public int Status { get; set; }
            public int Error { get; set; }
            public int ChainParameter { get; set; }
        }

        /// <summary>
        /// Values of the two high bits of the Status byte, as tested in CheckErrors.
        /// </summary>
        private enum CommandStatus
        {
            NO_ERROR = 0,
            FAILED = 1,
            TIME_EXTENSION_REQUESTED = 2
        };

        private enum ICCStatus
        {
            PRESENT_AND_ACTIVE = 0,
            PRESENT_AND_INACTIVE = 1,
            NO_ICC_PRESENT = 2
        };

        /// <summary>
        /// Error byte values that CheckErrors can report by name.
        /// </summary>
        private enum Errors
        {
            CMD_ABORTED = 0xFF,
            ICC_MUTE = 0xFE,
            XFR_PARITY_ERROR = 0xFD,
            XFR_OVERRUN = 0xFC,
            HW_ERROR = 0xFB,
            BAD_ATR_TS = 0xF8,
            BAD_ATR_TCK = 0xF7,
            ICC_PROTO_NOT_SUPPORTED = 0xF6,
            ICC_CLASS_NOT_SUPPORTED = 0xF5,
            PROCEDURE_BYTE_CONFLICT = 0xF4,
            DEACTIVATED_PROTO = 0xF3,
            BUSY_WITH_AUTO_SEQUENCE = 0xF2,
            PIN_TIMEOUT = 0xF0,
            PIN_CANCELLED = 0xEF,
            SLOT_BUSY = 0xE0,
            CommandNotSupported = 0x00
        };

        public enum ProtocolNum
        {
            T0 = 0x00,
            T1 = 0x01,
            TWO_WIRE = 0x80,
            THREE_WIRE = 0x81,
            I2C = 0x82
        };


        public class DataBlockReply : Reply
        {
            public override int MessageType => 0x80;

            public DataBlockReply( string raw ) : base( raw )
            {
                // Skips the 20 hex characters of the ten-byte header.
                Data = raw.Substring(20);
            }

            public string Data { get; set; }
        };

        private enum LevelParam
        {
            STARTS_AND_ENDS = 0,
            STARTS_AND_CONTINUES = 1,
            CONTINUES_AND_ENDS = 2,
            CONTINUES_AND_CONTINUES = 3,
            NO_TXDATA_RXDATA_EXPECTED = 0x10
        };

        public class SlotStatusReply : Reply
        {
            public override int MessageType => 0x81;

            public SlotStatusReply( string raw ) : base( raw )
            {
                // Parses from character 18 to the end, so a plain ten-byte reply yields its last
                // header byte. For example, "...03" gives STOPPED_UNKNOWN.
                ClockStatus = (ClockStatusEnum)int.Parse( raw.Substring( 18 ), System.Globalization.NumberStyles.HexNumber );
            }

            public enum ClockStatusEnum
            {
                RUNNING = 0x00,
                STOPPED_LOW = 0x01,
                STOPPED_HIGH = 0x02,
                STOPPED_UNKNOWN = 0x03
            }

            public ClockStatusEnum ClockStatus { get; set; }
        }

        public class GetParametersReply : Reply
        {
            public override int MessageType => 0x82;

            public GetParametersReply( string raw ) : base( raw )
            {
                // The protocol number is the last header byte (character 18); the data after the
                // ten-byte header becomes ProtocolData.
                ProtocolNumber = (ProtocolNum)int.Parse( raw.Substring( 18, 2 ), System.Globalization.NumberStyles.HexNumber );
                ProtocolData = Util.HexStringToByteArray( raw.Substring( 20 ) );
            }

            public ProtocolNum ProtocolNumber { get; set; }
            public byte[] ProtocolData { get; set; }
        }

        public class EscapeReply : Reply
        {
            public override int MessageType => 0x83;

            public EscapeReply( string raw ) : base( raw )
            {
                Data = raw.Substring(20);
            }

            public string Data { get; set; }
        };



        /// <summary>
        /// Sent as a two-byte little-endian value by PowerOn; for example, VOLTS_3_0 becomes
        /// "0200".
        /// </summary>
        public enum PowerSelect
        {
            AUTOMATIC = 0,
            VOLTS_5_0 = 1,
            VOLTS_3_0 = 2,
            VOLTS_1_8 = 3
        }

        public CCID( IRawTransmit transmitter )
        {
            this.transmitter = transmitter;
        }

        /// <summary>
        /// Delegates with PowerSelect.AUTOMATIC.
        /// </summary>
        public string PowerOn( int slot )
        {
            string result = string.Empty;
            log.DebugFormat( "PowerOn({0})++", slot );
            result = PowerOn( slot, PowerSelect.AUTOMATIC );
            log.DebugFormat( "PowerOn()--"  );
            return result;
        }

        public string PowerOn( int slot, PowerSelect powerSelect )
        {
            string result = string.Empty;
            log.DebugFormat( "PowerOn({0},{1})++", slot, powerSelect );
            string powerSelectString = IntToLEHexString( (uint)powerSelect, 2 );
            // The header with zero length and these two bytes totals 18 characters; Send pads it
            // to 20 with a trailing "00".
            string raw = Send( 0x62, 0, slot, powerSelectString );
            var dataBlock = new DataBlockReply( raw );
            log.DebugFormat( "PowerOn()--" );
            result = dataBlock.Data;
            return result;
        }

        public void PowerOff( int slot )
        {
            SlotStatusReply res = null;
            log.DebugFormat( "PowerOff({0})++", slot );
            // With no data the message is 14 characters, and Send pads it to the ten-byte minimum.
            string raw = Send( 0x63, 0, slot, "" );
            // Building the reply enforces type 0x81 and throws if the reader reports failure.
            res = new SlotStatusReply( raw );
            log.DebugFormat( "PowerOff()--" );
        }

        public class T1Parameters
        {
            public int FIndexDIndex { get; set; }
            public int Tcckst1 { get; set; }
            public int GuardTime { get; set; }
            public int WaitingInts { get; set; }
            public int ClockStop { get; set; }
            public int IFSC { get; set; }
            public int NadValue { get; set; }

            public override string ToString()
            {
                // Each field is expected in 0..0xFF. X2 pads to two digits but does not truncate,
                // so the normal result is 14 characters, or seven bytes.
                return string.Format( "{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}{6:X2}", FIndexDIndex, Tcckst1, GuardTime, WaitingInts, ClockStop, IFSC, NadValue );
            }
        }

        public GetParametersReply SetParametersT1( int slot, T1Parameters t1Params )
        {
            string paramsStr = t1Params.ToString();
            // Sends protocol byte 01 and two zero bytes as the type-specific header, then the
            // seven parameter bytes, which the length counts.
            string raw = Send( 0x61, paramsStr.Length / 2, slot, 0x01.ToString( "X2" ) + "0000" + paramsStr );
            GetParametersReply reply = new GetParametersReply( raw );
            return reply;
        }

        public string Escape( int slot, string data )
        {
            // Reply: 83 Length 00 SEQ 00 00 00 00 00 00 00 Data
            string retVal = null;
            log.DebugFormat( "Escape({0},{1})++", slot, data );
            // The length counts only the payload bytes; the three zero bytes complete the ten-byte
            // header.
            string raw = Send( 0x6B, data.Length / 2, slot, "000000" + data );
            retVal = new EscapeReply( raw ).Data;
            log.DebugFormat( "Escape()--" );
            return retVal;
        }

        public string XfrBlock( int slot, string data )
        {
            log.DebugFormat( "XfrBlock({0},{1})++", slot, data );
            string result = string.Empty;

            //              bBWI        wLevelParameter
            int bwi = 0x00;
            // Yields "000000": a zero byte followed by bwi as two little-endian bytes. A value of
            // 0 there matches LevelParam.STARTS_AND_ENDS.
            string xfrParam = IntToLEHexString(0x00, 1) + IntToLEHexString( (uint)bwi, 2 );
            string raw = Send( 0x6F, data.Length / 2, slot, xfrParam + data );
            var dataBlock = new DataBlockReply( raw );
            result = dataBlock.Data;
            log.DebugFormat( "XfrBlock()--" );
            return result;
        }

        //  bMessageType            
        //  dwLength    0       
        //  bSlot           0
        //  bSeq            
        //  bStatus
        //  bError      
        //  bChainParameter
        private int seq = 0;

        /// <summary>
        /// The data argument must begin with the three type-specific header bytes, and length is
        /// the payload size in bytes, not counting them.
        /// </summary>
        private string Send( int cmdCode, int length, int slot, string data )
        {
            log.DebugFormat(
                "Send({0},{1},{2},{3})++",
                cmdCode,
                length,
                slot,
                data
            );
            // Type, four-byte length, slot and sequence make seven bytes, or 14 characters. For
            // example, type 0x63 on slot 0 with seq 5 gives "63000000000005".
            string cmd =
                IntToLEHexString( (uint)cmdCode, 1 )
              + IntToLEHexString( (uint)length, 4 )
              + IntToLEHexString( (uint)slot, 1 )
              + IntToLEHexString( (uint)seq, 1 )
              + data;
            if( cmd.Length < 20 )
                cmd = cmd.PadRight( 20, '0' );
            // Each command is sent and answered before the next; the reply string is returned
            // unparsed.
            string res = transmitter.Transmit( cmd );
            if( res.Length == 0 )
            {
                log.FatalFormat( "No response from header" );
                throw new CCIDException( "No response from reader" );
            }
            // Characters 12-13 are reply byte 6, the echoed sequence number; a reply shorter than
            // seven bytes makes Substring throw.
            if( int.Parse( res.Substring( 12, 2 ), System.Globalization.NumberStyles.HexNumber ) != seq )
            {
                log.FatalFormat( "Reply sequence number does not match" );
                throw new CCIDException( "Reply sequence number does not match" );
            }
            
            // Advances only after a matching reply, so a failed exchange leaves seq unchanged for
            // the next command.
            seq++; 
            // Wraps from 255 to 0 to fit the one-byte field.
            if( seq >= 256 )
                seq = 0;
            log.DebugFormat( "Send()--" );
            return res;
        }
    } // CCID
}
