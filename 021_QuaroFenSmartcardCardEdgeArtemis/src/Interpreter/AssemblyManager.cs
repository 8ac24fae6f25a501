using System;
using System.ComponentModel;
using System.IO;

using QuaroFen.Smartcard.Cryptography;

using log4net;
using log4net.Config;
using log4net.Repository.Hierarchy;
using Interpreter = QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;

namespace QuaroFen.Smartcard.CardEdge.Artemis.Interpreter
{
    /// <summary>
    /// The low values are host-side loader results. Values from 0xA800 onward are interpreter
    /// status words, numbered one after another.
    /// </summary>
    public enum InterpreterStatus
    {
        [Description("Successful operation")]
        OperationOk              =   0x00,
        
        [Description("Loader Open Failure")]
        LoaderOpenFailure        =    0x01,
        
        [Description("Loader Write Failure")]
        LoaderWriteFailure       =    0x02,
        
        [Description("Loader Close Failure")]
        LoaderCloseFailure       =    0x03,
        
        [Description("Assembly Path is invalid")]
        IncorrectAssemblyPath    =    0x04,

        /// <summary>
        /// The members after this one take consecutive values, so inserting or reordering any of
        /// them shifts every later code.
        /// </summary>
        STATUS_OK = 0xA800,
        STATUS_ERROR,
        STATUS_OVERFLOW,
        STATUS_NO_HEAP,
        STATUS_NO_TEMP_HEAP,
        STATUS_EOF,
        STATUS_NO_SUCH_BASETYPE,
        STATUS_NO_SUCH_TYPE,
        STATUS_OUT_OF_TYPE_SPACE,
        STATUS_OUT_OF_METHOD_SPACE,
        STATUS_OUT_OF_NAMESPACE_SPACE,
        STATUS_NO_SUCH_NAMESPACE,
        STATUS_NO_SUCH_METHOD,
        STATUS_NO_SUCH_FIELD,
        STATUS_OUT_OF_FIELD_SPACE,
        STATUS_TOO_MANY_TRANSACTIONS,
        STATUS_NO_ACTIVE_TRANSACTION,
        STATUS_OUT_OF_TRANSACTION_SPACE,
        STATUS_OUT_OF_LOCAL_SPACE,
        STATUS_OUT_OF_ARGUMENT_SPACE,
        STATUS_OUT_OF_EEPROM,
        STATUS_SEGMENT_BUSY,
        STATUS_TRANSACTION_REDZONE,
        STATUS_BUSY,
        STATUS_VERIFIER_ERROR,
        STATUS_REMOTING_BADARG,
        STATUS_NO_HANDLERS,
        /// <summary>
        /// This fixes the value at 0xA81C, and the members that follow count on from here. Keep it
        /// pinned if members are added above.
        /// </summary>
        STATUS_MISSING_NATIVEMETHOD = 0xA81C,
        STATUS_REGISTRY_EXISTS,
        STATUS_CRYPTO_FAILURE,
        STATUS_LOADER_FORMAT_ERROR,
        STATUS_NO_SUCH_ASSEMBLY,
        STATUS_EVIDENCE_FAILURE,
        STATUS_DUPLICATE_ASSEMBLY,
        STATUS_NOTIDLE,
        STATUS_NO_EVENTS,
        STATUS_IO_ERROR,
        STATUS_NOTAUTHENTICATED,
        STATUS_VERIFIER_ERROR_1,
        STATUS_VERIFIER_ERROR_2,
        STATUS_VERIFIER_ERROR_3,
        STATUS_VERIFIER_ERROR_4,
        STATUS_VERIFIER_ERROR_5,
        STATUS_VERIFIER_ERROR_6,
        STATUS_VERIFIER_ERROR_7,
        STATUS_VERIFIER_ERROR_8,
        STATUS_VERIFIER_ERROR_9,
        STATUS_VERIFIER_ERROR_10,
        STATUS_VERIFIER_ERROR_11,
        STATUS_VERIFIER_ERROR_12,
        STATUS_VERIFIER_ERROR_13,
        STATUS_VERIFIER_ERROR_14,
        STATUS_VERIFIER_ERROR_15,
        STATUS_VERIFIER_ERROR_16,
        STATUS_VERIFIER_ERROR_17,
        STATUS_VERIFIER_ERROR_18,
        STATUS_VERIFIER_ERROR_19,
        STATUS_VERIFIER_ERROR_20,
        STATUS_VERIFIER_ERROR_21,
        STATUS_VERIFIER_ERROR_22,
        STATUS_VERIFIER_ERROR_23,
        STATUS_VERIFIER_ERROR_24,
        STATUS_VERIFIER_ERROR_25,
        STATUS_VERIFIER_ERROR_26,
        STATUS_VERIFIER_ERROR_27,
        STATUS_VERIFIER_ERROR_28,
        STATUS_VERIFIER_ERROR_29,
        STATUS_VERIFIER_ERROR_30,
        STATUS_VERIFIER_ERROR_31,
        STATUS_VERIFIER_ERROR_32,
        STATUS_VERIFIER_ERROR_33,
        STATUS_VERIFIER_ERROR_34,
        STATUS_VERIFIER_ERROR_35,
        STATUS_VERIFIER_ERROR_36,
        STATUS_VERIFIER_ERROR_37,
        STATUS_VERIFIER_ERROR_38,
        STATUS_VERIFIER_ERROR_39,
        STATUS_VERIFIER_ERROR_40,
        STATUS_VERIFIER_ERROR_41,
        STATUS_VERIFIER_ERROR_42,
        STATUS_VERIFIER_ERROR_43,
        STATUS_VERIFIER_ERROR_44,
        STATUS_VERIFIER_ERROR_45,
        STATUS_VERIFIER_ERROR_46,
        STATUS_VERIFIER_ERROR_47,
        STATUS_VERIFIER_ERROR_48,
        STATUS_VERIFIER_ERROR_49,
        STATUS_NO_ENTRYPOINT,
        STATUS_INVALID_NMAE_LEN,
        STATUS_INVALID_LOAD_ORDER,
        STATUS_INTEGRITY_ERROR
    }

    /// <summary>
    /// These are loader result codes stored as ushort, and the values have gaps, so match them by
    /// value and never by position.
    /// </summary>
    public enum ApplicationManagerStatus : ushort
    {
        /// <summary>
        /// Error code defining the fact that while getting free space in the PersistentSpace, the returned space 
        /// is less than ObjectHeader, which is required to prepare the data space of a newly loaded object.
        /// This status code most likely indicates the PersistentSpace is full. This is one of the reason which
        /// may leads to a LoaderWriteFailure.
        /// </summary>
        [Description("Attempt to write beyond end of persisten-space, typical of out-of-persistent-space for assembly storage")]
        PERSISTENT_SPACE_OVERFLOW = 0x02,
        // Error code reported when the assembly can not locate the required type to further perform its intended tasks.
        // This status code most likely indicates assembly(ies) on whom the current assembly is being loaded are missing.
        // Call AppDomainManager::DumpRefAssemblies to identify such missing link(s) and take approriate action to resolve
        // the issue.
        [Description("Could not find type, could happen if dependency has not been loaded")]
        NO_SUCH_TYPE = 0x04,
        [Description("Does not have enough space to load the methods")]
        OUT_OF_METHOD_SPACE = 0x05,
        [Description("Could not find method, could happen if dependency has not been loaded")]
        NO_SUCH_METHOD = 0x06,
        [Description("Could not find field, could happen if dependency has not been loaded")]
        NO_SUCH_FIELD = 0x07,

        [Description("Loader is in Invalid state")]
        UNKNOWN_LOADER_STATE = 0x08,

        /// <summary>
        /// Error code defining the fact that 'Assembly or Appdomain' being unloaded, is currently referenced
        /// by other components. This might be referring to some variable allocated by an assembly which is
        /// not designed to unload that assembly, thus its better to avoid such an attempt. Call 
        /// AppDomainManager::DumpRefAssemblies to locate such reference and take approriate action to avoid
        /// such a reference before attempting next unload.
        /// </summary>
        [Description("Assembly or Appdomain is currently referenced by other components and can not be removed")]
        IN_USE = 0x09,

        [Description("Could not find the native method; indication of mis-match of firmware & assemblies")]
        MISSING_NATIVEMETHOD = 0x0B,

        [Description("Invalid Loader format")]
        LOADER_FORMAT_ERROR = 0x0C,

        [Description("Could not find the assembly")]
        NO_SUCH_ASSEMBLY = 0x0D,

        /// <summary>
        /// Error code reported when the assembly being loaded does not contain 'main' method. Each assembly is
        /// required to have a main method for the loader to mark it complete. The exception is library assemblies,
        /// that is assembly which contain only utility functions, which do not require any execution. User are 
        /// advised to use LibraryCreate method of AssemblyBuilder to get an assembly which would not require
        /// 'main'.
        /// </summary>
        [Description("Could not find 'main' method in the Assembly")]
        NO_ENTRYPOINT = 0x0E,

        [Description("The length of assembly/appdomain is invalid")]
        INVALID_NAME_LEN = 0x0F,

        // Loader use to expect first packet to be assembly, which is no longer the case. All packets can now flow in any order.
        [Description("Loader is not expecting this packet in this order")]
        INVALID_LOAD_ORDER = 0x10,

        [Description("The Load file has integrity error; it may not be signed properly or keys to validate the file are missing")]
        INTEGRITY_ERROR = 0x11,

        [Description("The feature being exercised by current operation is not implemented")]
        NOT_IMPLEMENTED = 0x12,

        [Description("The feature being exercised by current operation is not supported")]
        NOT_SUPPORTED = 0x13,

        [Description("This file can not be loaded as it was converted using an unsupported version")]
        CONVERTER_VERSION_UNSUPPORTED = 0x17,

        [Description("Could not find the appDomain")]
        NO_SUCH_APPDOMAIN = 0x1B,

        /// <summary>
        /// Error code reported by HyperLink method by HCLR_LinkClassAssembly in coreruntime. 
        /// This module is responsible to link the referenced assembly with the one being loaded. This is intended to check proper 
        /// dependency between assembly. Each assembly normally requires other assemblies which need to be failure. Failure to do so 
        /// would lead to unexpected result, such as execution of assembly failing at runtime. For complete HLR runtime, 
        /// AppDomainManager::GetHLRDependencyListand custom loader should be used to identify such assemblies and load it ahead of dependent assemblies loading.
        /// </summary>
        [Description("Referenced assembly(ies) does not exists, this would happen if you have not loaded the library required by the application")]
        REF_ASSEMBLY_NOT_FOUND = 0x1C
    }

    /// <summary>
    /// Assembly Type
    /// </summary>
    [Serializable]
    public enum AssemblyType
    {
        /// <summary>
        /// Library
        /// </summary>
        Library = 0x00,
        /// <summary>
        /// Application
        /// </summary>
        Application = 0x01,
    }
}
