/*
 * A WPF card that shows one component's short name, tags and install status. Values set on its
 * dependency properties are copied into a ComponentViewModel that the control creates for itself.
 * While the control is loaded, subscriptions on that view model fill in the name, the tags, the
 * status strip, the border and the tooltip. When the name is wider than its viewport, a repeating
 * animation slides it left to show the hidden end and then back. Unloading stops the animation and
 * disposes every subscription made on load.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using SetUp.Localization;
using SetUp.Wpf.ViewModels;
using MediaAnimation = System.Windows.Media.Animation;

namespace SetUp.Wpf.Views
{
    public partial class ComponentView : UserControl, IViewFor<ComponentViewModel>
    {
        /// <summary>
        /// Has no change callback; assigning a new view model replaces the object that every other
        /// property callback writes into.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ComponentViewModel), typeof(ComponentView));

        public static readonly DependencyProperty TagsProperty =
            DependencyProperty.Register(nameof(Tags), typeof(IEnumerable<string>), typeof(ComponentView),
                new PropertyMetadata(OnTagsChanged));

        public static readonly DependencyProperty ComponentNameProperty =
            DependencyProperty.Register(nameof(ComponentName), typeof(string), typeof(ComponentView),
                new PropertyMetadata(OnComponentNameChanged));

        public static readonly DependencyProperty InstallPathProperty =
            DependencyProperty.Register(nameof(InstallPath), typeof(string), typeof(ComponentView),
                new PropertyMetadata(OnInstallPathChanged));

        public static readonly DependencyProperty IsInactiveProperty =
            DependencyProperty.Register(nameof(IsInactive), typeof(bool), typeof(ComponentView),
                new PropertyMetadata(OnIsInactiveChanged));

        public static readonly DependencyProperty InactiveReasonProperty =
            DependencyProperty.Register(nameof(InactiveReason), typeof(string), typeof(ComponentView),
                new PropertyMetadata(OnInactiveReasonChanged));

        public IEnumerable<string> Tags
        {
            get { return (IEnumerable<string>)GetValue(TagsProperty); }
            set { SetValue(TagsProperty, value); }
        }

        public string ComponentName
        {
            get { return (string)GetValue(ComponentNameProperty); }
            set { SetValue(ComponentNameProperty, value); }
        }

        public string InstallPath
        {
            get { return (string)GetValue(InstallPathProperty); }
            set { SetValue(InstallPathProperty, value); }
        }

        public bool IsInactive
        {
            get { return (bool)GetValue(IsInactiveProperty); }
            set { SetValue(IsInactiveProperty, value); }
        }

        public string InactiveReason
        {
            get { return (string)GetValue(InactiveReasonProperty); }
            set { SetValue(InactiveReasonProperty, value); }
        }

        public ComponentViewModel ViewModel
        {
            get { return (ComponentViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// A value that is not a ComponentViewModel makes the cast throw InvalidCastException,
        /// while null passes the cast and is stored.
        /// </summary>
        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ComponentViewModel)value!;
        }

        /// <summary>
        /// Holds the subscriptions made in OnComponentViewLoaded; Clear disposes them and leaves
        /// the container usable for the next load.
        /// </summary>
        private readonly CompositeDisposable _viewDisposables = new();

        // ------------------------------ Attributes that are animated ------------------------------------

        MediaAnimation.Storyboard? _nameMarqueeStoryboard;
        /// <summary>
        /// True while OnNameViewportLayoutUpdated is attached and waiting for a nonzero viewport
        /// width; it stops the handler from being attached twice.
        /// </summary>
        private bool _nameMarqueeLayoutPending;

        /// <summary>
        /// A pause at each end of the scroll; for example, an overflow of 84 px at 42 px/s scrolls
        /// for 2 s each way, so one cycle lasts 0.55 + 2 + 0.55 + 2 = 5.1 s.
        /// </summary>
        private const double NameMarqueePauseSeconds = 0.55;
        private const double NameMarqueePixelsPerSecond = 42d;
        /// <summary>
        /// Short overflows are not allowed to flick past: a 30 px overflow would take 0.71 s, so it
        /// is raised to 1.2 s.
        /// </summary>
        private const double NameMarqueeMinScrollSeconds = 1.2;
        private const double NameMarqueeEndPadding = 4d;

        public ComponentView()
        {
            InitializeComponent();

            // The property callbacks below dereference ViewModel, so it must exist before any
            // bound value arrives.
            ViewModel = new ComponentViewModel(this);

            Loaded += OnComponentViewLoaded;
            Unloaded += OnComponentViewUnloaded;
        }

        private void OnComponentViewLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again after an Unloaded, so old subscriptions are dropped first;
            // without this, each reload would add another set of handlers.
            _viewDisposables.Clear();

            // WhenAnyValue emits the current value at once, so the name is filled in on load and
            // not only on a later change.
            ViewModel.WhenAnyValue(x => x.ShortName)
                .Subscribe(name =>
                {
                    NameTextBlock.Text = name ?? string.Empty;
                    ScheduleNameMarqueeUpdate();
                })
                .DisposeWith(_viewDisposables);

            ViewModel.WhenAnyValue(x => x.Tags)
                .Subscribe(tags => TagsItemsControl.ItemsSource = tags)
                .DisposeWith(_viewDisposables);

            // A change to any of the four values re-runs the status layout, and it also runs once
            // immediately on subscription.
            ViewModel.WhenAnyValue(x => x.IsInactive, x => x.Uninstalled, x => x.InactiveReason, x => x.ComponentName)
                .Subscribe(_ => UpdateStatusPresentation())
                .DisposeWith(_viewDisposables);

            // The viewport size may differ after a reload, so the marquee is measured again even
            // when the name has not changed.
            ScheduleNameMarqueeUpdate();
        }

        private void OnComponentViewUnloaded(object sender, RoutedEventArgs e)
        {
            StopNameMarquee();
            _viewDisposables.Clear();
        }

        private void OnNameViewportSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScheduleNameMarqueeUpdate();
        }

        private void ScheduleNameMarqueeUpdate()
        {
            // Before load there is nothing to measure; the Loaded handler makes this call itself.
            if (!IsLoaded)
            {
                return;
            }

            // Two passes: one after the pending layout work, and one when the dispatcher is idle,
            // which catches sizes that settle later. Each pass restarts the animation from its
            // start.
            Dispatcher.BeginInvoke(new Action(UpdateNameMarquee), System.Windows.Threading.DispatcherPriority.Loaded);
            Dispatcher.BeginInvoke(new Action(UpdateNameMarquee), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        private void UpdateNameMarquee()
        {
            if (!IsLoaded || NameViewport == null || NameTextBlock == null)
            {
                return;
            }

            StopNameMarquee();

            // Clears the auto width, the transform and the offsets left by a previous run, so that
            // the measurement sees the text's natural size.
            NameTextBlock.Width = double.NaN;
            NameTextBlock.RenderTransform = null;
            NameTextBlock.RenderTransformOrigin = new Point(0, 0.5);
            Canvas.SetLeft(NameTextBlock, 0);
            Canvas.SetTop(NameTextBlock, 0);

            // Forces a synchronous layout so that ActualWidth reflects the current size and not a
            // stale one.
            NameViewport.UpdateLayout();
            NameTextBlock.UpdateLayout();

            double viewportWidth = NameViewport.ActualWidth;
            // A zero width means the viewport has not been laid out yet; the work is retried from
            // LayoutUpdated instead of being dropped.
            if (viewportWidth <= 0)
            {
                if (!_nameMarqueeLayoutPending)
                {
                    _nameMarqueeLayoutPending = true;
                    NameViewport.LayoutUpdated += OnNameViewportLayoutUpdated;
                }

                return;
            }

            _nameMarqueeLayoutPending = false;
            NameViewport.LayoutUpdated -= OnNameViewportLayoutUpdated;

            if (string.IsNullOrEmpty(NameTextBlock.Text))
            {
                return;
            }

            double textWidth = MeasureNameTextWidth(NameTextBlock.Text);
            // For example, text 250 px wide in a 200 px viewport gives an overflow of 54, so the
            // name scrolls; text 197 px wide gives 1 and stays static. Text scrolls only when it
            // is more than 197 px wide here.
            double overflow = textWidth - viewportWidth + NameMarqueeEndPadding;
            double topOffset = GetNameTextTopOffset();

            // The text fits, so it is left unanimated and only centred vertically.
            if (overflow <= 1)
            {
                NameTextBlock.Width = double.NaN;
                Canvas.SetLeft(NameTextBlock, 0);
                Canvas.SetTop(NameTextBlock, topOffset);
                return;
            }

            // While scrolling, the width is pinned to the measured natural width.
            NameTextBlock.Width = textWidth;
            Canvas.SetLeft(NameTextBlock, 0);
            Canvas.SetTop(NameTextBlock, topOffset);

            StartNameMarquee(overflow);
        }

        /// <summary>
        /// Centres the text vertically; if the text is taller than the viewport, the offset is
        /// clamped to 0 so the text sits at the top.
        /// </summary>
        private double GetNameTextTopOffset()
        {
            NameTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double textHeight = NameTextBlock.DesiredSize.Height;
            return Math.Max(0, (NameViewport.ActualHeight - textHeight) / 2);
        }

        /// <summary>
        /// LayoutUpdated fires for every layout pass anywhere, so this handler does nothing until
        /// the viewport has a real width.
        /// </summary>
        private void OnNameViewportLayoutUpdated(object? sender, EventArgs e)
        {
            if (NameViewport.ActualWidth <= 0)
            {
                return;
            }

            NameViewport.LayoutUpdated -= OnNameViewportLayoutUpdated;
            _nameMarqueeLayoutPending = false;
            UpdateNameMarquee();
        }

        /// <summary>
        /// Uses the width from an unconstrained measure. If that is 0, it falls back to
        /// FormattedText built with the TextBlock's font and the current DPI, counting trailing
        /// whitespace.
        /// </summary>
        private double MeasureNameTextWidth(string text)
        {
            NameTextBlock.Measure(new Size(double.PositiveInfinity, NameViewport.ActualHeight));
            double width = NameTextBlock.DesiredSize.Width;

            if (width > 0)
            {
                return width;
            }

            var formattedText = new System.Windows.Media.FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new System.Windows.Media.Typeface(
                    NameTextBlock.FontFamily,
                    NameTextBlock.FontStyle,
                    NameTextBlock.FontWeight,
                    NameTextBlock.FontStretch),
                NameTextBlock.FontSize,
                System.Windows.Media.Brushes.White,
                System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);

            return formattedText.WidthIncludingTrailingWhitespace;
        }

        private void StartNameMarquee(double overflow)
        {
            var transform = new System.Windows.Media.TranslateTransform();
            NameTextBlock.RenderTransform = transform;
            NameTextBlock.RenderTransformOrigin = new Point(0, 0.5);

            // The scroll time is derived from the overflow at a fixed speed, with a minimum
            // duration.
            double scrollSeconds = Math.Max(NameMarqueeMinScrollSeconds, overflow / NameMarqueePixelsPerSecond);
            double pause = NameMarqueePauseSeconds;
            double scrollLeftEnd = pause + scrollSeconds;
            double pauseAtEndEnd = scrollLeftEnd + pause;
            double returnEnd = pauseAtEndEnd + scrollSeconds;

            var animation = new MediaAnimation.DoubleAnimationUsingKeyFrames
            {
                RepeatBehavior = MediaAnimation.RepeatBehavior.Forever
            };

            // Key frames: hold at 0 for the pause, move linearly to -overflow, hold there, move
            // linearly back to 0, and repeat forever.
            animation.KeyFrames.Add(new MediaAnimation.DiscreteDoubleKeyFrame(
                0, MediaAnimation.KeyTime.FromTimeSpan(TimeSpan.Zero)));
            animation.KeyFrames.Add(new MediaAnimation.DiscreteDoubleKeyFrame(
                0, MediaAnimation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(pause))));
            animation.KeyFrames.Add(new MediaAnimation.LinearDoubleKeyFrame(
                -overflow, MediaAnimation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(scrollLeftEnd))));
            animation.KeyFrames.Add(new MediaAnimation.DiscreteDoubleKeyFrame(
                -overflow, MediaAnimation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(pauseAtEndEnd))));
            animation.KeyFrames.Add(new MediaAnimation.LinearDoubleKeyFrame(
                0, MediaAnimation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(returnEnd))));

            MediaAnimation.Storyboard.SetTarget(animation, NameTextBlock);
            // The path reaches X on the TranslateTransform assigned above; it depends on
            // RenderTransform being that transform.
            MediaAnimation.Storyboard.SetTargetProperty(
                animation,
                new System.Windows.PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));

            // Kept in a field so that StopNameMarquee can halt it before the next measurement or
            // on unload.
            _nameMarqueeStoryboard = new MediaAnimation.Storyboard();
            _nameMarqueeStoryboard.Children.Add(animation);
            _nameMarqueeStoryboard.Begin();
        }

        /// <summary>
        /// Also detaches any pending LayoutUpdated wait, so a stopped marquee cannot restart itself
        /// from a later layout pass.
        /// </summary>
        private void StopNameMarquee()
        {
            _nameMarqueeStoryboard?.Stop();
            _nameMarqueeStoryboard = null;
            NameViewport.LayoutUpdated -= OnNameViewportLayoutUpdated;
            _nameMarqueeLayoutPending = false;
        }

        /// <summary>
        /// Precedence: an inactive component shows a warning strip and border; otherwise an
        /// uninstalled one shows a neutral strip; otherwise the strip is hidden. Each branch sets a
        /// tooltip and reschedules the marquee.
        /// </summary>
        private void UpdateStatusPresentation()
        {
            if (ViewModel.IsInactive)
            {
                StatusStripBorder.Visibility = Visibility.Visible;
                StatusStripBorder.Background = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(68, 255, 168, 0)); // 0xFFFFA800 at ~27% opacity
                StatusStripTextBlock.Foreground = (System.Windows.Media.Brush)FindResource("WarningColor");
                // An empty or whitespace reason uses the plain message instead of formatting a
                // blank reason into the text.
                StatusStripTextBlock.Text = string.IsNullOrWhiteSpace(ViewModel.InactiveReason)
                    ? Loc.Status_WillNotBeInstalled
                    : string.Format(Loc.Status_WillNotBeInstalledWithReason, ViewModel.InactiveReason);
                ContentBorder.BorderBrush = (System.Windows.Media.Brush)FindResource("WarningColor");
                ContentBorder.BorderThickness = new Thickness(1.5);

                // The tooltip reuses the strip text, so it matches what is shown.
                ContentBorder.ToolTip = BuildToolTip(ViewModel.ComponentName, StatusStripTextBlock.Text);
                ScheduleNameMarqueeUpdate();
                return;
            }

            // Clears the warning border left by an earlier inactive state.
            ContentBorder.BorderThickness = new Thickness(0);
            ContentBorder.BorderBrush = null;

            if (ViewModel.Uninstalled)
            {
                StatusStripBorder.Visibility = Visibility.Visible;
                StatusStripBorder.Background = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(51, 255, 255, 255));
                StatusStripTextBlock.Foreground = (System.Windows.Media.Brush)FindResource("SecondColor");
                StatusStripTextBlock.Text = Loc.Status_NotInstalledOnTerminal;

                ContentBorder.ToolTip = BuildToolTip(ViewModel.ComponentName, Loc.Tooltip_ComponentMissing);
                ScheduleNameMarqueeUpdate();
                return;
            }

            StatusStripBorder.Visibility = Visibility.Collapsed;
            ContentBorder.ToolTip = BuildToolTip(ViewModel.ComponentName, Loc.Tooltip_WillInstallOnInstall);
            ScheduleNameMarqueeUpdate();
        }

        /// <summary>
        /// For example, "Agent" with status "S" gives "Agent\nS". A null or blank name gives just
        /// the status.
        /// </summary>
        private static object BuildToolTip(string? componentName, string status)
        {
            if (string.IsNullOrWhiteSpace(componentName))
                return status;

            return componentName + "\n" + status;
        }

        #region Dependency Properties
        /// <summary>
        /// Each property callback casts the sender and copies the new value into the view model, so
        /// that the view model holds the current state.
        /// </summary>
        private static void OnComponentNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (ComponentView)sender;
            view.ViewModel.ComponentName = (string)e.NewValue;
            // The marquee is rescheduled because the view model's ShortName may change along with
            // ComponentName.
            view.ScheduleNameMarqueeUpdate();
        }

        private static void OnInstallPathChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (ComponentView)sender;
            view.ViewModel.InstallPath = (string)e.NewValue;
        }

        private static void OnIsInactiveChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (ComponentView)sender;
            view.ViewModel.IsInactive = (bool)e.NewValue;
            // ActualizeUninstalledProperty is called with null right after the flag is set, so the
            // view model handles it with the new IsInactive value.
            view.ViewModel.ActualizeUninstalledProperty(null);
        }

        private static void OnInactiveReasonChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (ComponentView)sender;
            view.ViewModel.InactiveReason = (string)e.NewValue;
        }

        private static void OnTagsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (ComponentView)sender;
            // The existing collection is cleared and refilled rather than replaced. A null value,
            // or one that is not a string sequence, leaves it empty.
            view.ViewModel.Tags.Clear();

            if (e.NewValue is IEnumerable<string> tags)
            {
                foreach (var tag in tags)
                {
                    view.ViewModel.Tags.Add(tag);
                }
            }
        }
        #endregion
    }
}
