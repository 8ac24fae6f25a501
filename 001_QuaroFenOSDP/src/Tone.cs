using System;

namespace QuaroFen.OSDP {
    /// <summary>
    /// Type of Command Supported by Tone Buzzer OSDP 
    /// <para>
    /// 'Nop' - No Tone
    /// 'Off' - Turns Off Tone
    /// 'Enable' - Turns On Tone
    /// </para>
    /// </summary>
	public enum Tone: byte {
	    /// <value>Tone Command NoOperation</value>
	    Nop = 0x00,
	    /// <value>Tone Command Disable Tone</value>
	    Off = 0x01,
	    /// <value>Tone Command Enable Tone</value>
		Enable = 0x02,
	}
}
