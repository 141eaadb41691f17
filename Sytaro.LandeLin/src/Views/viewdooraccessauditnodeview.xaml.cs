/*
 * Shows a credential graph for a door access audit node. When a view model arrives, it becomes the
 * DataContext and its GetCredentialGraph command is run. Each non-null CredentialGraph it then
 * publishes is laid out and drawn in graphArea using a fresh Sugiyama logic core. The typed
 * ViewModel is stored in a dependency property, and the untyped IViewFor property casts into it.
 */
using Sytaro.LandeLin.Graphing.Models;
using Sytaro.LandeLin.ViewModels;
using GraphX.Logic.Algorithms.LayoutAlgorithms;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views;

public partial class ViewDoorAccessAuditNodeView : UserControl, IViewFor<IViewDoorAccessAuditNodeViewModel>
{
    public ViewDoorAccessAuditNodeView()
    {
        InitializeComponent();

        this.WhenActivated(d =>
        {
            this.WhenAnyValue(x => x.ViewModel)
                .BindTo(this, x => x.DataContext)
                .DisposeWith(d);

            // Each non-null view model that is assigned triggers one GetCredentialGraph run.
            // Unit.Default serves as the empty parameter.
            this.WhenAnyValue(x => x.ViewModel)
                .Where(x => x != null)
                .Select(_ => Unit.Default)
                .InvokeCommand(this, x => x.ViewModel.GetCredentialGraph)
                .DisposeWith(d);

            this.WhenAnyValue(x => x.ViewModel.CredentialGraph)
                .Where(x => x is not null)
                .Subscribe(g =>
                {
                    // Each incoming graph gets a newly built logic core. The core is attached to
                    // the area and given the graph before GenerateGraph draws it, with vertices
                    // made draggable.
                    var logic = BuildLogicCore();
                    graphArea.LogicCore = logic;
                    logic.Graph = g;
                    graphArea.SetVerticesDrag(true, true);
                    graphArea.GenerateGraph(g);
                })
                .DisposeWith(d);
        });
    }

    public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register(nameof(ViewModel), typeof(IViewDoorAccessAuditNodeViewModel), typeof(ViewDoorAccessAuditNodeView));

    public IViewDoorAccessAuditNodeViewModel ViewModel
    {
        get => (IViewDoorAccessAuditNodeViewModel)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    /// <summary>
    /// A value of any other type throws InvalidCastException, while null is accepted.
    /// </summary>
    object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (IViewDoorAccessAuditNodeViewModel)value; }

    private SytaroGraphLogicCore BuildLogicCore()
    {
        var logicCore = new SytaroGraphLogicCore();
        logicCore.DefaultLayoutAlgorithm = GraphX.Common.Enums.LayoutAlgorithmTypeEnum.Sugiyama;
        // The parameters come from the factory for the same Sugiyama algorithm, which is what lets
        // the casts below to SugiyamaLayoutParameters hold.
        logicCore.DefaultLayoutAlgorithmParams = logicCore.AlgorithmFactory.CreateLayoutParameters(GraphX.Common.Enums.LayoutAlgorithmTypeEnum.Sugiyama);
        ((SugiyamaLayoutParameters)logicCore.DefaultLayoutAlgorithmParams).HorizontalGap = 100;
        ((SugiyamaLayoutParameters)logicCore.DefaultLayoutAlgorithmParams).VerticalGap = 32;
        logicCore.EdgeCurvingEnabled = true;
        return logicCore;
    }
}
