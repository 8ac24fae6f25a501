/*
 * Wraps a Java endpoint-info object as read-only properties. Each getter calls a Java method that
 * takes no arguments through the shared _members table and converts the result to a managed
 * string, bool or Java.Util.Date wrapper. The only constructor is protected, so instances wrap
 * existing Java references such as MobileKeysApiFacade.EndpointInfo. The n_ methods, reached
 * through lazily cached delegates, let Java call managed overrides of these getters.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Quarofen.Pacs.SE.Mobkeyswrap
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.quarofen.pacs.se.mobkeyswrap']/class[@name='MobkeysWrapEndpointInfo']"
	[global::Android.Runtime.Register ("com/quarofen/pacs/se/mobkeyswrap/MobkeysWrapEndpointInfo", DoNotGenerateAcw=true)]
	public class MobkeysWrapEndpointInfo : global::Java.Lang.Object {
		/// <summary>
		/// Table that every getter resolves its __id string against; the JNI class name must match
		/// the Java class exactly.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/quarofen/pacs/se/mobkeyswrap/MobkeysWrapEndpointInfo", typeof (MobkeysWrapEndpointInfo));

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
		/// Used by the runtime to wrap an existing Java reference; transfer decides whether the
		/// wrapper takes over javaReference.
		/// </summary>
		protected MobkeysWrapEndpointInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_getEndpointAppVersion;
		static Delegate GetGetEndpointAppVersionHandler ()
		{
			if (cb_getEndpointAppVersion == null)
				cb_getEndpointAppVersion = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetEndpointAppVersion));
			return cb_getEndpointAppVersion;
		}

		static IntPtr n_GetEndpointAppVersion (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobkeysWrapEndpointInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JNIEnv.NewString returns a new local reference that the Java caller takes over.
			return JNIEnv.NewString (__this.EndpointAppVersion);
		}

		public virtual unsafe string EndpointAppVersion {
			[global::Android.Runtime.Register ("getEndpointAppVersion", "()Ljava/lang/String;", "GetGetEndpointAppVersionHandler")]
			get {
				const string __id = "getEndpointAppVersion.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString reads the Java string into a managed string and, with
				// TransferLocalRef, releases the returned reference; a Java null string gives null
				// even though the property type is non-nullable.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getEndpointId;
		static Delegate GetGetEndpointIdHandler ()
		{
			if (cb_getEndpointId == null)
				cb_getEndpointId = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetEndpointId));
			return cb_getEndpointId;
		}

		static IntPtr n_GetEndpointId (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobkeysWrapEndpointInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same conversion as EndpointAppVersion: the managed string becomes a new local
			// reference owned by the Java caller.
			return JNIEnv.NewString (__this.EndpointId);
		}

		public virtual unsafe string EndpointId {
			[global::Android.Runtime.Register ("getEndpointId", "()Ljava/lang/String;", "GetGetEndpointIdHandler")]
			get {
				const string __id = "getEndpointId.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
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
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobkeysWrapEndpointInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsPersonalized;
		}

		public virtual unsafe bool IsPersonalized {
			[global::Android.Runtime.Register ("isPersonalized", "()Z", "GetIsPersonalizedHandler")]
			get {
				const string __id = "isPersonalized.()Z";
				try {
					// The Java boolean comes back as a plain value, so there is no reference to
					// release.
					var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		static Delegate cb_getLastServerSyncDate;
		static Delegate GetGetLastServerSyncDateHandler ()
		{
			if (cb_getLastServerSyncDate == null)
				cb_getLastServerSyncDate = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetLastServerSyncDate));
			return cb_getLastServerSyncDate;
		}

		static IntPtr n_GetLastServerSyncDate (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobkeysWrapEndpointInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed override's Date as a local reference handed to the Java caller.
			return JNIEnv.ToLocalJniHandle (__this.LastServerSyncDate);
		}

		public virtual unsafe global::Java.Util.Date LastServerSyncDate {
			[global::Android.Runtime.Register ("getLastServerSyncDate", "()Ljava/util/Date;", "GetGetLastServerSyncDateHandler")]
			get {
				const string __id = "getLastServerSyncDate.()Ljava/util/Date;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned Java Date as a Java.Util.Date peer that owns the local
				// reference; a Java null gives null.
				return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getMobileKeysAPIVersion;
		static Delegate GetGetMobileKeysAPIVersionHandler ()
		{
			if (cb_getMobileKeysAPIVersion == null)
				cb_getMobileKeysAPIVersion = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetMobileKeysAPIVersion));
			return cb_getMobileKeysAPIVersion;
		}

		static IntPtr n_GetMobileKeysAPIVersion (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Quarofen.Pacs.SE.Mobkeyswrap.MobkeysWrapEndpointInfo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Each string getter returns a new Java string to the caller, so every call creates a
			// fresh local reference.
			return JNIEnv.NewString (__this.MobileKeysAPIVersion);
		}

		public virtual unsafe string MobileKeysAPIVersion {
			[global::Android.Runtime.Register ("getMobileKeysAPIVersion", "()Ljava/lang/String;", "GetGetMobileKeysAPIVersionHandler")]
			get {
				const string __id = "getMobileKeysAPIVersion.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Same string conversion and release as the other string getters.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
