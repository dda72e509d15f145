/*
 * Holds the display state of one component and keeps its Uninstalled flag and short name in step
 * with its install path and name. A subscription made in the constructor reruns the check when
 * either value changes, and each update runs on the view's dispatcher.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Windows.Controls;
using System.IO;

namespace SetUp.Wpf.ViewModels
{
	public class ComponentViewModel : ReactiveObject
	{
		private readonly CompositeDisposable _disposables;
		private readonly UserControl _view;

		[Reactive]
		public bool Uninstalled { get; set; }

		[Reactive]
		public bool IsInactive { get; set; }

		[Reactive]
		public string InactiveReason { get; set; }

		[Reactive]
		public string ComponentName { get; set; }

		[Reactive]
		public string ShortName { get; set; }

		[Reactive]
		public string InstallPath { get; set; }

		[Reactive]
		public ObservableCollection<string> Tags { get; set; }

		public ComponentViewModel(UserControl view)
		{
			this._view = view;
			this.Tags = new ObservableCollection<string>();

			this._disposables = new CompositeDisposable();
			// WhenAnyValue also emits the current values on subscribing, so the flags are set at
			// once.
			this._disposables.Add(this.WhenAnyValue(vm => vm.InstallPath, vm => vm.ComponentName)
				.Subscribe(ActualizeUninstalledProperty));
		}

		/// <summary>
		/// Discards the tuple and reads the properties directly.
		/// </summary>
		internal void ActualizeUninstalledProperty((string, string) arg)
		{
			this.ActualizeUninstalledProperty(null);
		}

		internal void ActualizeUninstalledProperty(string path)
		{
			// An inactive component is never shown as uninstalled, whatever its path.
			if (this.IsInactive)
			{
				this._view.Dispatcher.Invoke(() =>
				{
					this.Uninstalled = false;
					this.ShortName = this.GetShortName(this.ComponentName);
				});
			}
			else if (string.IsNullOrEmpty(this.InstallPath) || string.IsNullOrEmpty(this.ComponentName))
			{
				this._view.Dispatcher.Invoke(() =>
				{
					this.Uninstalled = true;
					this.ShortName = this.GetShortName(this.ComponentName);
				});
			}
			else
			{
				this._view.Dispatcher.Invoke(() =>
				{
					// With InstallPath "C:\Plugins" and name "X", this checks whether
					// "C:\Plugins\X" exists.
					this.Uninstalled = !Directory.Exists(Path.Combine(this.InstallPath, this.ComponentName));
					this.ShortName = this.GetShortName(this.ComponentName);
				});
			}
		}

		internal string GetShortName(string fullName)
		{
			// Null stays null, and "Resto.Front.Api.Sample" becomes "Sample".
			return fullName?.Replace("Resto.Front.Api.", "");
		}
	}
}
