/*
 * Lets C# code on Android drive a Java mobile-keys facade and its callback interface through JNI.
 * A managed call on MobileKeysApiFacade finds the Java method through the shared _members table,
 * keyed by a name-and-signature string. It turns the arguments into JNI handles, invokes the Java
 * method and wraps the returned local reference as a managed peer, string, list or byte array.
 * Calls from Java come back through the static n_ methods, reached by delegates that the
 * Get...Handler methods build once and cache; each n_ method finds the managed peer for the Java
 * object and calls its member, so a C# subclass override can answer Java.
 * IMobkeysWrapCallbackInvoker does the same for Java objects that implement the callback
 * interface, caching method IDs against a class reference it holds until disposal.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Quarofen.Pacs.SE.Mobkeyswrap
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.quarofen.pacs.se.mobkeyswrap']/class[@name='MobileKeysApiFacade']"
	[global::Android.Runtime.Register ("com/quarofen/pacs/se/mobkeyswrap/MobileKeysApiFacade", DoNotGenerateAcw=true)]
	public class MobileKeysApiFacade : global::Java.Lang.Object {
		/// <summary>
		/// The JNI class name here must match the Java class exactly; every instance and static
		/// call below resolves its method through this table using the __id strings. A wrong name
		/// or signature fails only when that member is first called, not at load time.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/quarofen/pacs/se/mobkeyswrap/MobileKeysApiFacade", typeof (MobileKeysApiFacade));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Only this protected constructor exists, so instances come from GetInstance, from other
		/// bound getters or from Java itself. The runtime uses it to wrap an existing Java object;
		/// transfer tells the wrapper whether it takes over javaReference or leaves it with the
		/// caller.
		/// </summary>
		protected MobileKeysApiFacade (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_getEndpointInfo;
		/// <summary>
		/// Named in the Register attribute on the EndpointInfo getter. The delegate is built on the
		/// first request and kept in cb_getEndpointInfo, so every later request reuses one
		/// instance, and the static field keeps it reachable while Java may call it.
		/// </summary>
		static Delegate GetGetEndpointInfoHandler ()
		{
			if (cb_getEndpointInfo == null)
				cb_getEndpointInfo = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetEndpointInfo));
			return cb_getEndpointInfo;
		}

		/// <summary>
		/// Path for a Java call that reaches a managed override. DoNotTransfer leaves native__this
		/// owned by Java, and the managed result is returned as a new local reference that the Java
		/// side takes over.
		/// </summary>
		static IntPtr n_GetEndpointInfo (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.EndpointInfo);
		}

		public virtual unsafe MobkeysWrapEndpointInfo EndpointInfo {
			[global::Android.Runtime.Register ("getEndpointInfo", "()Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapEndpointInfo;", "GetGetEndpointInfoHandler")]
			get {
				const string __id = "getEndpointInfo.()Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapEndpointInfo;";
				// Passes null as the argument pointer because the getter takes no parameters.
				// TransferLocalRef on the next line hands the returned local reference to the
				// wrapper, so no separate delete is needed; a Java null comes back as a null
				// wrapper.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobkeysWrapEndpointInfo> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_isPersonalized;
		static Delegate GetIsPersonalizedHandler ()
		{
			if (cb_isPersonalized == null)
				cb_isPersonalized = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, bool> (n_IsPersonalized));
			return cb_isPersonalized;
		}

		static bool n_IsPersonalized (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsPersonalized;
		}

		public virtual unsafe bool IsPersonalized {
			[global::Android.Runtime.Register ("isPersonalized", "()Z", "GetIsPersonalizedHandler")]
			get {
				const string __id = "isPersonalized.()Z";
				try {
					// The Java boolean is returned as a plain value, so there is no reference to
					// release.
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		static Delegate cb_getMobileKeys;
		static Delegate GetGetMobileKeysHandler ()
		{
			if (cb_getMobileKeys == null)
				cb_getMobileKeys = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetMobileKeys));
			return cb_getMobileKeys;
		}

		static IntPtr n_GetMobileKeys (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed list, which may be a managed override's own IList, into a Java
			// list local reference for the Java caller.
			return global::Android.Runtime.JavaList<MobkeysWrapMobileKey>.ToLocalJniHandle (__this.MobileKeys);
		}

		public virtual unsafe global::System.Collections.Generic.IList<MobkeysWrapMobileKey> MobileKeys {
			[global::Android.Runtime.Register ("getMobileKeys", "()Ljava/util/List;", "GetGetMobileKeysHandler")]
			get {
				const string __id = "getMobileKeys.()Ljava/util/List;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The Java list is exposed as an IList<MobkeysWrapMobileKey>; TransferLocalRef
				// gives the wrapper ownership of the returned reference.
				return global::Android.Runtime.JavaList<MobkeysWrapMobileKey>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_applicationStartup_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_;
		static Delegate GetApplicationStartup_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_Handler ()
		{
			if (cb_applicationStartup_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ == null)
				cb_applicationStartup_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_ApplicationStartup_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_));
			return cb_applicationStartup_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_;
		}

		static void n_ApplicationStartup_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// p0 is null whenever Java passed null; DoNotTransfer because the argument reference
			// stays owned by the Java caller.
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.IMobkeysWrapCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ApplicationStartup (p0);
		}

		[global::Android.Runtime.Register ("applicationStartup", "(Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapCallback;)V", "GetApplicationStartup_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_Handler")]
		public virtual unsafe void ApplicationStartup (global::Com.Quarofen.Pacs.SE.Mobkeyswrap.IMobkeysWrapCallback? p0)
		{
			const string __id = "applicationStartup.(Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapCallback;)V";
			var __args = stackalloc JniArgumentValue [1];
			// A null callback goes to Java as a JNI null. Otherwise the peer's existing handle is
			// passed without creating a new reference, so the callback must not be disposed before
			// the call returns. The cast throws InvalidCastException if the IMobkeysWrapCallback
			// implementation does not derive from Java.Lang.Object.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		static Delegate cb_closeReaderSession;
		static Delegate GetCloseReaderSessionHandler ()
		{
			if (cb_closeReaderSession == null)
				cb_closeReaderSession = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_CloseReaderSession));
			return cb_closeReaderSession;
		}

		static void n_CloseReaderSession (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reached only from Java; forwards to the possibly overridden managed method.
			__this.CloseReaderSession ();
		}

		[global::Android.Runtime.Register ("closeReaderSession", "()V", "GetCloseReaderSessionHandler")]
		public virtual unsafe void CloseReaderSession ()
		{
			const string __id = "closeReaderSession.()V";
			// No arguments, so null is passed instead of an argument buffer.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate cb_endpointUpdate_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_;
		static Delegate GetEndpointUpdate_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_Handler ()
		{
			if (cb_endpointUpdate_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ == null)
				cb_endpointUpdate_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_EndpointUpdate_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_));
			return cb_endpointUpdate_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_;
		}

		static void n_EndpointUpdate_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.IMobkeysWrapCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.EndpointUpdate (p0);
		}

		[global::Android.Runtime.Register ("endpointUpdate", "(Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapCallback;)V", "GetEndpointUpdate_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_Handler")]
		public virtual unsafe void EndpointUpdate (global::Com.Quarofen.Pacs.SE.Mobkeyswrap.IMobkeysWrapCallback? p0)
		{
			const string __id = "endpointUpdate.(Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapCallback;)V";
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Same marshalling as ApplicationStartup; only the Java method named in __id differs.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.quarofen.pacs.se.mobkeyswrap']/class[@name='MobileKeysApiFacade']/method[@name='getInstance' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register ("getInstance", "(Landroid/content/Context;)Lcom/quarofen/pacs/se/mobkeyswrap/MobileKeysApiFacade;", "")]
		public static unsafe global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade? GetInstance (global::Android.Content.Context? p0)
		{
			const string __id = "getInstance.(Landroid/content/Context;)Lcom/quarofen/pacs/se/mobkeyswrap/MobileKeysApiFacade;";
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			// Static call: no instance is passed. The Context handle is lent for the call only,
			// like the callback arguments above.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_personalize_Ljava_lang_String_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_;
		static Delegate GetPersonalize_Ljava_lang_String_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_Handler ()
		{
			if (cb_personalize_Ljava_lang_String_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ == null)
				cb_personalize_Ljava_lang_String_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr, IntPtr> (n_Personalize_Ljava_lang_String_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_));
			return cb_personalize_Ljava_lang_String_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_;
		}

		static void n_Personalize_Ljava_lang_String_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JNIEnv.GetString reads the Java string into a managed string; Java keeps ownership
			// of native_p0.
			var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			var p1 = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.IMobkeysWrapCallback> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Personalize (p0, p1);
		}

		[global::Android.Runtime.Register ("personalize", "(Ljava/lang/String;Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapCallback;)V", "GetPersonalize_Ljava_lang_String_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapCallback_Handler")]
		public virtual unsafe void Personalize (string? p0, global::Com.Quarofen.Pacs.SE.Mobkeyswrap.IMobkeysWrapCallback? p1)
		{
			const string __id = "personalize.(Ljava/lang/String;Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapCallback;)V";
			// A new local reference is created for the string, and the finally block deletes it
			// even when the Java call throws, so repeated calls do not pile up local references.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				var __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				// The callback handle is passed without a new reference, so only the string needs
				// cleanup.
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_processApdu_arrayB;
		static Delegate GetProcessApdu_arrayBHandler ()
		{
			if (cb_processApdu_arrayB == null)
				cb_processApdu_arrayB = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, IntPtr> (n_ProcessApdu_arrayB));
			return cb_processApdu_arrayB;
		}

		static IntPtr n_ProcessApdu_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobileKeysApiFacade> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java array is read into a new managed array before the managed override runs.
			var p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			// The result becomes a new Java array local reference that the Java caller takes over.
			IntPtr __ret = JNIEnv.NewArray (__this.ProcessApdu (p0));
			// Writes the managed input back into the Java array so that Java sees changes the
			// override made in place: if the override sets p0[0] to 5, the caller's array holds 5
			// at index 0 after return.
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}

		[global::Android.Runtime.Register ("processApdu", "([B)[B", "GetProcessApdu_arrayBHandler")]
		public virtual unsafe byte []? ProcessApdu (byte[]? p0)
		{
			const string __id = "processApdu.([B)[B";
			// The managed array's contents are placed in a new Java array local reference for the
			// call.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The returned Java array is read into a managed byte array, and TransferLocalRef
				// releases the Java reference; a Java null yields null.
				return (byte[]?) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
			} finally {
				// Runs even when the Java call throws. It first writes back any in-place changes
				// Java made to the input, so the caller's p0 reflects them, then deletes the
				// temporary array reference; when p0 is null neither step runs.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

	}

	/// <summary>
	/// Wraps a Java object that implements the callback interface, so C# code can call it through
	/// IMobkeysWrapCallback; the Java side receives this peer's handle.
	/// </summary>
	[global::Android.Runtime.Register ("com/quarofen/pacs/se/mobkeyswrap/MobkeysWrapCallback", DoNotGenerateAcw=true)]
	internal class IMobkeysWrapCallbackInvoker : global::Java.Lang.Object, IMobkeysWrapCallback {

		/// <summary>
		/// Global reference to the object's runtime class, which may be a concrete class
		/// implementing the interface. Method IDs are resolved against it; it is created in the
		/// constructor and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Refers to the interface class itself and is used only by Validate for the instance-of
		/// check.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public static new IMobkeysWrapCallback? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IMobkeysWrapCallback> (handle, transfer);
		}

		/// <summary>
		/// Called in the constructor initializer, so a handle of the wrong Java type is rejected
		/// with an InvalidCastException that names both classes before the base constructor runs.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.quarofen.pacs.se.mobkeyswrap.MobkeysWrapCallback"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference only if one is held, then zeroes it, so a second
		/// Dispose skips the delete; the base class releases the object handle afterwards.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IMobkeysWrapCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame, so it is promoted to a global reference for class_ref and the local one is
			// deleted at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_handleMobileKeysTransactionCompleted;
		/// <summary>
		/// Method ID cached for each instance; IntPtr.Zero means it has not been looked up yet.
		/// </summary>
		IntPtr id_handleMobileKeysTransactionCompleted;

		static Delegate GetHandleMobileKeysTransactionCompletedHandler ()
		{
			if (cb_handleMobileKeysTransactionCompleted == null)
				cb_handleMobileKeysTransactionCompleted = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_HandleMobileKeysTransactionCompleted));
			return cb_handleMobileKeysTransactionCompleted;
		}

		/// <summary>
		/// Lets Java reach a managed implementation of the callback, after resolving native__this
		/// to its managed peer.
		/// </summary>
		static void n_HandleMobileKeysTransactionCompleted (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.IMobkeysWrapCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.HandleMobileKeysTransactionCompleted ();
		}

		public unsafe void HandleMobileKeysTransactionCompleted ()
		{
			// The first call resolves the ID by name and signature against class_ref, and later
			// calls reuse it.
			if (id_handleMobileKeysTransactionCompleted == IntPtr.Zero)
				id_handleMobileKeysTransactionCompleted = JNIEnv.GetMethodID (class_ref, "handleMobileKeysTransactionCompleted", "()V");
			JNIEnv.CallVoidMethod (Handle,  id_handleMobileKeysTransactionCompleted);
		}

		static Delegate cb_handleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_;
		IntPtr id_handleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_;

		static Delegate GetHandleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_Handler ()
		{
			if (cb_handleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_ == null)
				cb_handleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_HandleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_));
			return cb_handleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_;
		}

		static void n_HandleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.IMobkeysWrapCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobkeysWrapException> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HandleMobileKeysTransactionFailed (p0);
		}

		public unsafe void HandleMobileKeysTransactionFailed (global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobkeysWrapException? p0)
		{
			if (id_handleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_ == IntPtr.Zero)
				id_handleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_ = JNIEnv.GetMethodID (class_ref, "handleMobileKeysTransactionFailed", "(Lcom/quarofen/pacs/se/mobkeyswrap/MobkeysWrapException;)V");
			JValue* __args = stackalloc JValue [1];
			// The exception is passed as its Throwable handle without a new reference; null
			// becomes a JNI null.
			__args [0] = new JValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
			JNIEnv.CallVoidMethod (Handle,  id_handleMobileKeysTransactionFailed_Lcom_quarofen_pacs_se_mobkeyswrap_MobkeysWrapException_, __args);
		}

		/// <summary>
		/// Backs JniPeerMembers, ThresholdType and java_class_ref. The two callback calls above go
		/// through JNIEnv with class_ref and cached IDs instead of this table.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/quarofen/pacs/se/mobkeyswrap/MobkeysWrapCallback", typeof (IMobkeysWrapCallbackInvoker));
	}

}
