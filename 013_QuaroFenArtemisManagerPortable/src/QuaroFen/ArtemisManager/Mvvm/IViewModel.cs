/*
 * View model lifecycle: activate, deactivate, back handling that returns a bool, change
 * notification and disposal.
 */
using System;
using System.ComponentModel;

namespace QuaroFen.ArtemisManager.Mvvm
{
    public interface IViewModel : INotifyPropertyChanged, IDisposable
    {
        void OnActivate();

        void OnDeactivate();

        bool OnBack();
    }
}
