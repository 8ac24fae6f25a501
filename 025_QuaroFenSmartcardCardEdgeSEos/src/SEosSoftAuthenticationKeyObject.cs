/*
 * Pairs an SEOS key ID with an authentication key value; AuthenticationKeyValue reads and writes
 * the _encKeyValue field.
 */
using System;

namespace QuaroFen.Smartcard.CardEdge.SEos
{
    public class SEosSoftAuthenticationKeyObject
    {
        private SEosKeyID _keyId;
        public SEosKeyID KeyId
        {
            get { return _keyId; }
            set { _keyId = value; }
        }

        private String _encKeyValue;
        public String AuthenticationKeyValue
        {
            get { return _encKeyValue; }
            set { _encKeyValue = value; }
        }

        public SEosSoftAuthenticationKeyObject() 
        { }
    }
}
