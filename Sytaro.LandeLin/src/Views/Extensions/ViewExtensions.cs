/*
 * Builds disposal steps for a WPF element and its view model. The steps in
 * HandleDisposableViewModel first call shouldDispose, which refuses only when the element's
 * ReactiveUI view model is a routable view model still found in its host screen's router
 * navigation stack. Otherwise they clear a disposable DataContext and dispose the element if it is
 * IDisposable. They then dispose the view model and clear the view's ViewModel property.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views.Extensions
{
    public static class ViewExtensions
    {
        public static void HandleDisposableViewModel(this FrameworkElement Element)
        {
            Action disposeView = () =>
            {
                if (shouldDispose(Element))
                {
                    IDisposable viewVMDisposable = Element.DataContext as IDisposable;

                    if (viewVMDisposable != null)
                    {
                        Element.DataContext = null;
                    }

                    IViewFor viewForVMDisposable = Element as IViewFor;
                    // The view model is read before the element is disposed and is disposed only
                    // after it, so the view goes first.
                    IDisposable viewModelDisposable = null;

                    if (viewForVMDisposable != null)
                    {
                        viewModelDisposable = viewForVMDisposable.ViewModel as IDisposable;
                    }

                    IDisposable viewDisposable = Element as IDisposable;

                    if (viewDisposable != null)
                    {
                        viewDisposable.Dispose();
                    }

                    if (viewModelDisposable != null)
                    {
                        viewModelDisposable.Dispose();

                        if (viewForVMDisposable != null)
                        {
                            // Cleared only once disposal has run, so the view keeps no reference
                            // to the disposed view model.
                            viewForVMDisposable.ViewModel = null;
                        }
                    }
                }
            };
        }

        private static bool shouldDispose(FrameworkElement Element)
        {
            bool goAhead = true;
            IViewFor viewFor = Element as IViewFor;
            IRoutableViewModel vm = null;
            if (viewFor != null)
            {
                vm = viewFor.ViewModel as IRoutableViewModel;

                if (vm != null)
                {
                    if (vm.HostScreen.Router.NavigationStack.IndexOf(vm) != -1)
                    {
                        // The VM still exists in the router stack.
                        // Don't dispose.
                        return false;
                    }
                }
            }
            return goAhead;
        }
    }
}
