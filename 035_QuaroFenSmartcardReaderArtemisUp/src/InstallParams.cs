/*
 * Builds the hex string that Setup sends to an updater under P1 Reinitialize. The constructors
 * append the card id, card type, counter and three length-prefixed fields. AppendTotalSize can
 * then add four 2-byte counters that split a total size into parts of at most 32767. ToString
 * returns everything appended so far.
 */
using System;
using System.Text;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public class InstallParams
    {
        public const short DEFAULT_COUNTER_VALUE = 32767;
        private StringBuilder fullParams;
        /// <summary>
        /// The four parts of the total size, written by ComputeTotalSize and appended as X4 by
        /// AppendTotalSize.
        /// </summary>
        private short t0, t1, t2, t3;

        /// <summary>
        /// Missing values default to counter 32767 and version, firmwareId and productId "00". For
        /// example, InstallParams(1, 2) yields "01027FFF010001000100".
        /// </summary>
        public InstallParams(int cardId, int cardType) : this(cardId, cardType, DEFAULT_COUNTER_VALUE, "00", "00", "00")
        {
        }

        public InstallParams(int cardId, int cardType, int counter)
            : this(cardId, cardType, counter, "00", "00", "00")
        {
        }

        public InstallParams(int cardId, int cardType, int counter, string version)
            : this(cardId, cardType, counter, version, "00", "00")
        {
        }

        public InstallParams(int cardId, int cardType, int counter, string version, string firmwareId)
            : this(cardId, cardType, counter, version, firmwareId, "00")
        {
        }

        /// <summary>
        /// Layout: cardId as X2, cardType as X2, counter as X4, then version, firmwareId and
        /// productId, each preceded by its byte length as X2.
        /// </summary>
        public InstallParams(int cardId, int cardType, int counter, string version, string firmwareId, string productId)
        {
            fullParams = new StringBuilder();

            Append(cardId.ToString("X2"));
            Append(cardType.ToString("X2"));
            Append(counter.ToString("X4"));
            AppendWithLength(version);
            AppendWithLength(firmwareId);
            AppendWithLength(productId);
        }

        public void Append(String value)
        {
            fullParams.Append(value);
        }

        public void AppendWithLength(String value)
        {
            Append((value.Length / 2).ToString("X2") + value);
        }

        public void AppendTotalSize(int totalSize)
        {
            ComputeTotalSize(totalSize);

            Append(t0.ToString("X4"));
            Append(t1.ToString("X4"));
            Append(t2.ToString("X4"));
            Append(t3.ToString("X4"));
        }

        /// <summary>
        /// Splits totalSize into parts capped at 32767. For example, 70000 gives t0=32767 and
        /// t1=32767, leaving 4466 for t2 and 0 for t3, which appends "7FFF7FFF7FFF11720000" minus
        /// the third 7FFF, i.e. "7FFF7FFF11720000". Branches that return early leave the remaining
        /// fields unchanged, which is zero on a fresh instance. Once t3 is capped, any further
        /// remainder is not recorded.
        /// </summary>
        private void ComputeTotalSize(int totalSize)
        {

            int r = totalSize;
            if (totalSize > DEFAULT_COUNTER_VALUE)
            {
                // 1 - 1x Counter
                t0 = DEFAULT_COUNTER_VALUE;
                r -= DEFAULT_COUNTER_VALUE;

                if (r >= DEFAULT_COUNTER_VALUE)
                {
                    // 2 - 2x Counter
                    t1 = DEFAULT_COUNTER_VALUE;
                    r -= DEFAULT_COUNTER_VALUE;
                }
                else
                {
                    // 2 - remainer
                    t1 = (short)r;
                    return;
                }

                if (r >= DEFAULT_COUNTER_VALUE)
                {
                    // 3 - 3x Counter
                    t2 = DEFAULT_COUNTER_VALUE;
                    r -= DEFAULT_COUNTER_VALUE;

                    if (r >= DEFAULT_COUNTER_VALUE)
                    {
                        // 4 - 4x Counter
                        t3 = DEFAULT_COUNTER_VALUE;
                    }
                    else
                    {
                        // 4 - remainder
                        t3 = (short)r;
                        return;
                    }

                }
                else
                {
                    // 3 - remainder
                    t2 = (short)r;
                    t3 = 0;
                    return;
                }
            }
            else
            {
                t0 = (short)r;
            }
        }

        public override string ToString()
        {
            return fullParams.ToString();
        }
    }
}
