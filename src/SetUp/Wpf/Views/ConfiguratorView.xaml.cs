/*
 * Code-behind for the configurator window, which binds view-model values and commands to named
 * controls while the view is active and sizes the window to fit its content within the screen work
 * area. OnLoaded applies the first layout, hooks resize, layout and view-model flag changes, and
 * starts loading data. Width depends on whether the components list shows a vertical scrollbar.
 * That state is cached in _componentsBlockHasScroll so the window is only resized when it flips. A
 * left-button press on any non-interactive element drags the window.
 */
#region

using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using ReactiveUI;
using SetUp.Wpf.Converters;
using SetUp.Wpf.ViewModels;
#endregion

namespace SetUp.Wpf.Views;

public partial class ConfiguratorView : IViewFor<ConfiguratorViewModel>
{
	private const double PanelHorizontalPadding = 32; // левый + правый отступ Margin="16"
	private const double PanelVerticalPadding = 24; // верхний + нижний отступ Margin="12"
	private const double LeftColumnWidth = 388; // WidthIikoPluginsFolder = 300 + Button 88
	/// <summary>
	/// GetComponentsColumnWidth picks one of these two widths. The 20 extra units are used only
	/// while the components list shows its vertical scrollbar.
	/// </summary>
	private const double ComponentsBlockWidthNoScroll = 445;
	private const double ComponentsBlockWidthWithScroll = 465;
	private const double ColumnGap = 12; // Margin="6,0" у правой границы
	private const double PanelMinHeight = 580;
	private const double ScreenPadding = 16;
	private const double WindowChromePadding = 16; // Padding="8" на Window
	/// <summary>
	/// Holds the scrollbar state last applied to the column width; null means nothing is applied
	/// yet, so the next UpdateComponentsBlockWidth call always resizes.
	/// </summary>
	private bool? _componentsBlockHasScroll;

	public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
		nameof(ViewModel),
		typeof(ConfiguratorViewModel),
		typeof(ConfiguratorView));

	public ConfiguratorViewModel? ViewModel
	{
		get => (ConfiguratorViewModel)GetValue(ViewModelProperty);
		set => SetValue(ViewModelProperty, value);
	}

	object? IViewFor.ViewModel
	{
		get => ViewModel;
		set => ViewModel = (ConfiguratorViewModel)value!;
	}
	/// <summary>
	/// Does not call InitializeComponent, so the named controls stay null and no bindings or
	/// view-model link are set up.
	/// </summary>
	public ConfiguratorView()
	{
	}
	public ConfiguratorView(ConfiguratorViewModel viewModel)
	{
		InitializeComponent();
		HeaderInstallComponentsRun.Text = Localization.Loc.Header_InstallComponents;
		ViewModel = viewModel;
		// Gives the view model a reference back to this view.
		ViewModel.View = this;

		// Every binding and subscription is added to the activation disposable, so it is torn down
		// when the view deactivates and rebuilt on reactivation.
		this.WhenActivated(disposable =>
		{
			var booleanToVisibilityConverter = new BoolToVisibilityConverter();

			this.OneWayBind(ViewModel, x => x.ReleaseType, y => y.ReleaseTypeTextBlock.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.ReleaseVersion, y => y.ReleaseVersionTextBlock.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.OrganizationKey, y => y.OrganizationKeyTextBlock.Text)
				.DisposeWith(disposable);

			this.Bind(ViewModel, x => x.CashServerFolderPath, y => y.IikoCashServerFolderPathTextBox.Text)
				.DisposeWith(disposable);

			this.Bind(ViewModel, x => x.PluginsFolderPath, y => y.IikoPluginsFolderPathTextBox.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.DeviceId, y => y.UniqueDeviceIdTextBlock.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.ShowOutdatedVersionBanner, y => y.OutdatedVersionBannerBorder.Visibility,
				vmToViewConverterOverride: booleanToVisibilityConverter)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.OutdatedVersionBannerText, y => y.OutdatedVersionBannerTextBlock.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.ShowIikoPathsBanner, y => y.IikoPathsBannerBorder.Visibility,
				vmToViewConverterOverride: booleanToVisibilityConverter)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.IikoPathsBannerText, y => y.IikoPathsBannerTextBlock.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.ShowPluginsFolderHint, y => y.PluginsFolderHintTextBlock.Visibility,
				vmToViewConverterOverride: booleanToVisibilityConverter)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.PluginsFolderHint, y => y.PluginsFolderHintTextBlock.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.ShowCashServerFolderHint, y => y.CashServerFolderHintTextBlock.Visibility,
				vmToViewConverterOverride: booleanToVisibilityConverter)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.CashServerFolderHint, y => y.CashServerFolderHintTextBlock.Text)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.IsPluginsFolderActive, y => y.PluginComponentsHintTextBlock.Visibility,
				vmToViewConverterOverride: new BoolToVisibilityConverter(true))
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.InstallBlockedHint, y => y.InstallButton.ToolTip)
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.ComponentItems, y => y.ComponentItemsControl.ItemsSource)
				.DisposeWith(disposable);

			// Deferred to Loaded priority so the new items are generated and laid out before the
			// scrollbar's visibility is read.
			this.WhenAnyValue(x => x.ViewModel.ComponentItems)
				.Subscribe(_ =>
				{
					Dispatcher.BeginInvoke(new Action(UpdateComponentsBlockWidth), System.Windows.Threading.DispatcherPriority.Loaded);
				})
				.DisposeWith(disposable);

			this.OneWayBind(ViewModel, x => x.IsBusy, y => y.WaitBorder.Visibility,
				vmToViewConverterOverride: booleanToVisibilityConverter)
				.DisposeWith(disposable);

			// Any change to the outdated flag, the latest version or the current version redraws
			// the version text, colour and tooltip.
			this.WhenAnyValue(x => x.ViewModel.IsVersionOutdated, x => x.ViewModel.LatestAvailableVersion,
				x => x.ViewModel.ReleaseVersion)
				.Subscribe(_ => UpdateVersionPresentation())
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
					vm => vm.CloseCommand,
					view => view.CloseButton)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
					vm => vm.InstallCommand,
					view => view.InstallButton)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
					vm => vm.DeleteCommand,
					view => view.DeleteButton)
				.DisposeWith(disposable);

			this.BindCommand(ViewModel,
					vm => vm.SaveConfigCommand,
					view => view.SaveConfigButton)
				.DisposeWith(disposable);
		});
	}

	private void UpdateVersionPresentation()
	{
		// ViewModel must already be set, which holds only for views built with the view-model
		// constructor.
		var isOutdated = ViewModel!.IsVersionOutdated;

		ReleaseVersionOutdatedHintTextBlock.Visibility = isOutdated
			? Visibility.Visible
			: Visibility.Collapsed;

		// A current version dims the release info to 30% opacity; an outdated one keeps it at full
		// opacity to draw attention.
		ReleaseInfoGrid.Opacity = isOutdated ? 1 : 0.30;

		ReleaseVersionTextBlock.Foreground = isOutdated
			? (System.Windows.Media.Brush)FindResource("WarningColor")
			: (System.Windows.Media.Brush)FindResource("SecondColor");

		ReleaseVersionTextBlock.ToolTip = isOutdated
			? string.Format(Localization.Loc.ReleaseVersionOutdatedTooltip,
				ViewModel.ReleaseVersion, ViewModel.LatestAvailableVersion)
			: null;
	}

	private double GetComponentsColumnWidth()
	{
		// With no scroll viewer the comparison is false, so the narrower no-scroll width is used.
		return ComponentsScrollViewer?.ComputedVerticalScrollBarVisibility == Visibility.Visible
			? ComponentsBlockWidthWithScroll
			: ComponentsBlockWidthNoScroll;
	}

	private void UpdateComponentsBlockWidth()
	{
		if (ComponentsColumnDefinition is null)
		{
			return;
		}

		var hasScroll = ComponentsScrollViewer?.ComputedVerticalScrollBarVisibility == Visibility.Visible;
		// Skipping unchanged states matters because this runs on every LayoutUpdated and
		// ScrollChanged, and resizing the window would cause yet another layout pass.
		if (_componentsBlockHasScroll == hasScroll)
		{
			return;
		}

		_componentsBlockHasScroll = hasScroll;
		ComponentsColumnDefinition.Width = new GridLength(GetComponentsColumnWidth());
		ApplyLayoutConstraints();
	}

	private void OnComponentsScrollChanged(object sender, ScrollChangedEventArgs e)
	{
		UpdateComponentsBlockWidth();
	}

	/// <summary>
	/// Reads the screen work area on each call, so the window is re-fitted on every resize and
	/// every scrollbar change.
	/// </summary>
	private void ApplyLayoutConstraints()
	{
		var workAreaHeight = SystemParameters.WorkArea.Height;
		var workAreaWidth = SystemParameters.WorkArea.Width;
		var componentsColumnWidth = GetComponentsColumnWidth();
		if (ComponentsColumnDefinition is not null)
		{
			ComponentsColumnDefinition.Width = new GridLength(componentsColumnWidth);
		}

		// Example: 388 + 12 + 445 + 32 = 877 without a scrollbar. The window is then 893 wide
		// unless the work area width minus 16 is smaller.
		var contentPanelWidth = LeftColumnWidth + ColumnGap + componentsColumnWidth + PanelHorizontalPadding;
		var windowWidth = Math.Min(contentPanelWidth + WindowChromePadding, workAreaWidth - WindowChromePadding);
		Width = windowWidth;
		MaxWidth = windowWidth;
		MaxHeight = workAreaHeight - WindowChromePadding;
		// Keeps the panel inside the window when the work area capped the window width.
		MainPanelBorder.Width = Math.Min(contentPanelWidth, windowWidth - WindowChromePadding);

		// Example: a 1040-high work area gives 1040 − 16 − 16 = 1008 as the tallest allowed panel.
		var maxPanelHeight = workAreaHeight - ScreenPadding - WindowChromePadding;
		// The measured height is held between PanelMinHeight and the screen limit. A measured 500
		// becomes 580, giving a window height of 596.
		var requiredPanelHeight = Math.Min(
			Math.Max(PanelMinHeight, MeasureRequiredPanelHeight()),
			maxPanelHeight);

		ContentPanelGrid.MaxHeight = maxPanelHeight + WindowChromePadding;
		MainPanelBorder.MaxHeight = maxPanelHeight;
		MainPanelBorder.Height = requiredPanelHeight;
		Height = requiredPanelHeight + WindowChromePadding;
	}

	private double MeasureRequiredPanelHeight()
	{
		// Before loading there is nothing to measure, so the minimum height is used.
		if (!IsLoaded)
		{
			return PanelMinHeight;
		}

		// Flushes pending layout so measurement sees current banner and hint visibility.
		UpdateLayout();

		// The header and button block heights are fixed figures. Only the left column is actually
		// measured.
		const double headerHeight = 60;
		const double buttonsBlockHeight = 96;
		// Fixed width with unbounded height yields the column's natural content height.
		LeftColumnGrid?.Measure(new Size(LeftColumnWidth, double.PositiveInfinity));
		var leftColumnHeight = LeftColumnGrid?.DesiredSize.Height ?? 0;

		return headerHeight + leftColumnHeight + buttonsBlockHeight + PanelVerticalPadding;
	}

	private void OnLoaded(object sender, RoutedEventArgs e)
	{
		ApplyLayoutConstraints();
		// Each resize re-runs the fitting against the current work area.
		SizeChanged += (_, __) => ApplyLayoutConstraints();
		// LayoutUpdated fires often. UpdateComponentsBlockWidth returns early unless the scrollbar
		// state changed.
		ComponentItemsControl.LayoutUpdated += (_, __) => UpdateComponentsBlockWidth();
		ViewModel!
			.WhenAnyValue(x => x.IsBusy, x => x.ShowOutdatedVersionBanner, x => x.ShowIikoPathsBanner,
				x => x.ShowPluginsFolderHint, x => x.ShowCashServerFolderHint)
			.Subscribe(_ =>
			{
				// После скрытия/появления баннеров и подсказок дождёмся layout pass,
				// затем пересчитаем высоту.
				Dispatcher.BeginInvoke(new Action(RefreshWindowHeight), System.Windows.Threading.DispatcherPriority.Loaded);
			});
		// Starts loading data without awaiting it. The returned task is discarded and no
		// cancellation is possible.
		_ = ViewModel.LoadDataCommand.Execute().RunAsync(CancellationToken.None);
	}

	private void RefreshWindowHeight()
	{
		// После отображения/скрытия компонентов на окне, необходимо пересчитать высоту
		_componentsBlockHasScroll = null;
		// With the cache cleared, the column width is always reapplied here.
		UpdateComponentsBlockWidth();
		// Still needed because UpdateComponentsBlockWidth returns before fitting when the column
		// definition is missing.
		ApplyLayoutConstraints();
	}

	private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		if (e.ChangedButton != MouseButton.Left || e.ButtonState != MouseButtonState.Pressed)
		{
			return;
		}

		// Presses that start inside controls such as text boxes, buttons or scrollbars keep their
		// normal behaviour instead of moving the window.
		if (IsDragBlockedByInteractiveElement(e.OriginalSource as DependencyObject))
		{
			return;
		}

		try
		{
			DragMove();
		}
		catch (InvalidOperationException)
		{
			// MouseDown может произойти между кликами, когда окно ещё не достигло состояния DragMove
		}
	}

	private static bool IsDragBlockedByInteractiveElement(DependencyObject? source)
	{
		// Walks from the clicked element up to the root. The first interactive ancestor found
		// blocks the drag, and reaching the root without one allows it.
		while (source is not null)
		{
			if (source is TextBoxBase
			    or ButtonBase
			    or ScrollBar
			    or Thumb
			    or Slider
			    or ComboBox
			    or ComboBoxItem
			    or ListBoxItem)
			{
				return true;
			}

			source = GetParentObject(source);
		}

		return false;
	}

	private static DependencyObject? GetParentObject(DependencyObject source)
	{
		// Text elements such as runs are not Visuals, and VisualTreeHelper.GetParent throws for
		// non-visual objects, so their logical Parent is used instead.
		if (source is TextElement textElement)
		{
			return textElement.Parent;
		}

		if (source is Visual || source is Visual3D)
		{
			return VisualTreeHelper.GetParent(source);
		}

		// Fallback for other non-visual objects, which only have a logical parent.
		return LogicalTreeHelper.GetParent(source);
	}
}
