/*
 * Rebuilds the view's list of IO data grids whenever the ProcessImage dependency property is
 * assigned. The static change callback forwards the new view model to an instance method, which
 * empties gp_param_stackPanel and adds a headed group per non-empty input or output collection, or
 * one empty DataTreeGridView when there is no IO.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RenveLix.Model;
using RenveLix.ViewModel.DockingManagerVMModules;
using MahApps.Metro.Controls;

namespace RenveLix.View.DockingManagerVMViews
{
    public partial class ProcessImageView
    {
        #region Public Properties

        /// <summary>
        /// Registered with a null default and a change callback, so every new value rebuilds the
        /// panel.
        /// </summary>
        public static readonly DependencyProperty ProcessImageProperty =
            DependencyProperty.Register("ProcessImage", typeof(ProcessImageViewModel), typeof(ProcessImageView),
                new PropertyMetadata(null, ProcessImageViewModelChangedCallback));

        public ProcessImageViewModel ProcessImage
        {
            get { return (ProcessImageViewModel) GetValue(ProcessImageProperty); }
            set { SetValue(ProcessImageProperty, value); }
        }
        #endregion
        public ProcessImageView()
        {
            InitializeComponent();
        }

        static void ProcessImageViewModelChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ProcessImageView s)
            {
                s.OnProcessImageUpdate((ProcessImageViewModel)e.NewValue);
            }
        }

        void OnProcessImageUpdate(ProcessImageViewModel pivm)
        {
            // A null value returns before clearing, so the previous groups stay on screen.
            if (pivm == null)
                return;

            // Clearing first keeps repeated assignments from stacking duplicate groups.
            gp_param_stackPanel.Children.Clear();

            // Lifted int? addition gives null when IoData or either collection is null, and the ??
            // 0 below routes that to the empty view; with 2 inputs and 0 outputs the total is 2
            // and only the input group is built.
            int? numOfIo = pivm.IoData?.Input?.Count() + pivm.IoData?.Output?.Count();
            if ((numOfIo??0) > 0)
            {
                if (pivm.IoData?.Input?.Count > 0)
                {
                    var stack = CreateGroupStack("IO Input:", gp_param_stackPanel);
                    var dataTreeView = new DataTreeGridView
                    {
                        DataContext = pivm.IoData.Input
                    };
                    stack.Children.Add(dataTreeView);
                }

                if (pivm.IoData.Output.Count > 0)
                {
                    var stack = CreateGroupStack("IO Output:", gp_param_stackPanel);
                    var dataTreeView = new DataTreeGridView
                    {
                        DataContext = pivm.IoData.Output
                    };
                    stack.Children.Add(dataTreeView);
                }
            }
            else
            {
                gp_param_stackPanel.Children.Add(new DataTreeGridView());
            }
        }
        /// <summary>
        /// Adds a GroupBox with the given header to parent and returns its inner StackPanel for the
        /// caller to fill; the header keeps the casing it was written with.
        /// </summary>
        StackPanel CreateGroupStack(string header, StackPanel parent)
        {
            var gpStack = new StackPanel();
            var gp = new GroupBox();
            ControlsHelper.SetContentCharacterCasing(gp, System.Windows.Controls.CharacterCasing.Normal);
            gp.Header = header;
            gp.Content = gpStack;
            parent.Children.Add(gp);

            return gpStack;
        }

    }
}
