/*
 * Base view model holding shared status flags and two settings lists for binding. Each flag setter
 * uses MvvmLight's Set, which raises a change notification only when the value differs. It then
 * calls a matching virtual hook, so subclasses react only to real transitions. IsBusy and IsDone
 * each push their inverse into IsNotBusy and IsNotDone.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Mvvm
{
	public class BaseViewModel : ViewModelBase, IViewModel, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Get-only, so bindings keep the same collection instance; contents change in place.
		/// </summary>
		public ObservableRangeCollection<ConfigurationInformationItem> AudioVisualItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
		public ObservableRangeCollection<ConfigurationInformationItem> OptionalSettingsItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

		string title = string.Empty;
		public string Title
		{
			get { return title; }
			set { Set (() => Title, ref title, value); }
		}

		public bool IsCancelled
		{
			get { return isCancelled; }
			set
			{
				// Setting the same value again is a no-op: no notification and no hook call.
				if (Set(() => IsCancelled, ref isCancelled, value))
					IsCanceledChanged();
			}
		}

		public bool IsBusy
		{
			get { return isBusy; }
			set { if (Set (() => IsBusy, ref isBusy, value))
				{
					IsBusyChanged();
					// The inverse is written after the hook. Example: IsBusy false→true runs
					// IsBusyChanged while IsNotBusy is still true, then IsNotBusy becomes false
					// and IsNotBusyChanged runs.
					IsNotBusy = !isBusy;
				}
			}
		}

		public bool IsDone
		{
			get { return isDone; }
			set
			{
				if (Set(() => IsDone, ref isDone, value))
				{
					IsDoneChanged();
					// Same order as IsBusy: IsDoneChanged runs before IsNotDone is updated.
					IsNotDone = !isDone;
				}
			}
		}

		public bool IsWrongLEDColorConfiguration
		{
			get { return isWrongLedColor; }
			// Unlike the other flags, this one has no change hook.
			set { Set(() => IsWrongLEDColorConfiguration, ref isWrongLedColor, value); }
		}

		public bool IsWrongConfiguration
		{
			get { return isWrongConfiguration; }
			set { if (Set(() => IsWrongConfiguration, ref isWrongConfiguration, value))
					IsWrongConfigurationChanged(); }
		}

		public bool IsWrongConfigurationMetal
		{
			get { return isWrongConfigurationMetal; }
			set
			{
				if (Set(() => IsWrongConfigurationMetal, ref isWrongConfigurationMetal, value))
					IsWrongConfigurationMetalChanged();
			}
		}

		public bool IsNotDone
		{
			get { return isNotDone; }
			set
			{
				if (Set(() => IsNotDone, ref isNotDone, value))
					IsNotDoneChanged();
			}
		}

		public bool IsErrored
		{
			get { return isErrored; }
			set { if (Set (() => IsErrored, ref isErrored, value))
					IsErroredChanged(); }
		}

		public bool IsNotBusy
		{
			get { return isNotBusy; }
			// Setting IsNotBusy directly does not update IsBusy; the inverse link only runs from
			// IsBusy.
			set	{ if (Set (() => IsNotBusy, ref isNotBusy, value))
					IsNotBusyChanged(); }
		}

		public BaseViewModel()
		{
			// Fields are assigned directly, so construction raises no notifications or hooks; the
			// two inverse flags start true to match their false counterparts.
			isBusy = false;
			isDone = false;
			isErrored = false;
			isNotBusy = true;
			isNotDone = true;
		}

		public virtual void OnActivate() { }

		public virtual void OnDeactivate() { }

		/// <summary>
		/// Handling back button
		/// </summary>
		/// <returns><c>true</c>, if back was handled, <c>false</c> otherwise.</returns>
		public virtual bool OnBack() { return IsBusy; }

		/// <summary>
		/// Empty by default; subclasses override them to react after a flag changes.
		/// </summary>
		public virtual void IsBusyChanged() { }
		public virtual void IsNotBusyChanged() { }
		public virtual void IsDoneChanged() { }
		public virtual void IsWrongConfigurationChanged() { }
		public virtual void IsWrongConfigurationMetalChanged() { }
		public virtual void IsErroredChanged() { }
		public virtual void IsNotDoneChanged() { }
		public virtual void IsCanceledChanged() { }

		bool isNotBusy;
		bool isBusy;
		bool isNotDone;
		bool isDone;
		bool isErrored;
		bool isCancelled;
		bool isWrongConfiguration;
		bool isWrongConfigurationMetal;
		bool isWrongLedColor;

		/// <summary>
		/// Set once Dispose has run, so a page can drop its binding context after its view model
		/// is disposed.
		/// </summary>
		public bool IsDispose { get; private set; }

		public virtual void Dispose()
		{
			// Only records disposal; the collections and handlers are left as they are.
			IsDispose = true;
		}
	}
}
