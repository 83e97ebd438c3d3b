/*
 * Calls App's non-public RegisterTypes with a registry that records only navigation registrations.
 * Each recorded page from the app's assembly is then created through PrismApplication's
 * CreatePage, as navigation does, and its BindingContext must be a TrackIT.ViewModels type,
 * matching the paired type when one was registered. Failures are collected rather than thrown, so
 * one run lists every broken page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// Every page App registers for navigation builds from its XAML and gets its view model.
    /// </summary>
    public class PageTests : IClassFixture<PhoneRun>
    {
        private readonly PhoneRun run;

        public PageTests(PhoneRun run)
        {
            this.run = run;
        }

        [Fact]
        public void EveryPageLoadsItsXamlAndGetsItsViewModel()
        {
            run.Start();
            var app = (App)Application.Current;
            var registry = new NavigationRegistry();
            // run.Start() comes first so the app and its container exist before registration is
            // replayed into the recorder.
            typeof(App).GetMethod("RegisterTypes", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, new object[] { registry });
            // Navigation creates a page by its name through the app's container, then wires up its
            // view model unless the XAML says otherwise.
            var createPage = typeof(Prism.Autofac.PrismApplication).GetMethod("CreatePage", BindingFlags.NonPublic | BindingFlags.Instance);

            var failures = new List<string>();
            foreach (var pageType in registry.Pages.Where(type => type.Assembly == typeof(App).Assembly))
            {
                try
                {
                    var page = (Page)createPage.Invoke(app, new object[] { pageType.Name });
                    // A null autowire setting means the XAML left it unset; setting it to true
                    // runs the locator as navigation would. A page whose XAML set it to false
                    // keeps its own BindingContext.
                    if (ViewModelLocator.GetAutowireViewModel(page) == null)
                    {
                        ViewModelLocator.SetAutowireViewModel(page, true);
                    }
                    // Pages registered without a view model have no entry, so expected stays null
                    // and only the namespace is checked.
                    registry.ViewModels.TryGetValue(pageType, out var expected);
                    var viewModel = page.BindingContext;
                    if (viewModel == null || !viewModel.GetType().Namespace.StartsWith("TrackIT.ViewModels") || (expected != null && viewModel.GetType() != expected))
                    {
                        failures.Add($"{pageType.Name}: view model {viewModel?.GetType().Name ?? "none"}");
                    }
                }
                catch (Exception e)
                {
                    // Reflection wraps the page's own exception in TargetInvocationException; the
                    // inner one carries the XAML or constructor error.
                    failures.Add($"{pageType.Name}: {(e as TargetInvocationException)?.InnerException ?? e}");
                }
            }

            // Guards against a registry that recorded nothing, which would leave failures empty
            // and let the test pass.
            Assert.True(registry.Pages.Count > 20);
            Assert.Empty(failures);
        }

        /// <summary>Records what App.RegisterTypes registers for navigation.</summary>
        private class NavigationRegistry : IContainerRegistry
        {
            public List<Type> Pages { get; } = new List<Type>();

            public Dictionary<Type, Type> ViewModels { get; } = new Dictionary<Type, Type>();

            public void RegisterForNavigation<TView>() where TView : Page => Pages.Add(typeof(TView));

            public void RegisterForNavigation<TView, TViewModel>() where TView : Page
            {
                Pages.Add(typeof(TView));
                ViewModels[typeof(TView)] = typeof(TViewModel);
            }

            /// <summary>
            /// Registrations that are not for navigation are ignored; only pages and their view
            /// models matter here.
            /// </summary>
            public void Register<TFrom, TTo>() where TTo : TFrom
            {
            }

            public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
            {
            }

            public void RegisterInstance<TInterface>(TInterface instance)
            {
            }
        }
    }
}
