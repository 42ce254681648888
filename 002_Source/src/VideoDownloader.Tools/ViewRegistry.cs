/*
 * Keeps a process-wide one-to-one map from view models to the windows showing them, reached
 * through the Instance singleton built in the static constructor. Register refuses a pair if
 * either side is already mapped, so no view model gets two windows and no window serves two view
 * models; GetView returns null for view models that were never registered.
 */
using System.Collections.Generic;
using VideoDownloader.Common.ViewModels;
using System.Windows;

namespace VideoDownloader.Tools
{
    public class ViewRegistry
    {
        ViewRegistry()
        { }

        static ViewRegistry _instance;
        static ViewRegistry()
        {
            _instance = new ViewRegistry();
        }
        public static ViewRegistry Instance
        {
            get
            {
                return _instance;
            }
        }

        Dictionary<ViewModelBase, Window> _links = new Dictionary<ViewModelBase, Window>();

        public bool Register(ViewModelBase viewModel, Window window)
        {
            if (Exists(viewModel) || Exists(window))
            {
                return false;
            }

            _links.Add(viewModel, window);

            return true;
        }

        public bool Unregister(ViewModelBase viewModelBase)
        {
            if (!Exists(viewModelBase))
            {
                return false;
            }

            _links.Remove(viewModelBase);

            return true;
        }

        public bool Exists(Window window)
        {
            // ContainsValue scans every entry, so this check takes longer as registrations grow.
            return _links.ContainsValue(window);
        }

        public bool Exists(ViewModelBase viewModel)
        {
            return _links.ContainsKey(viewModel);
        }

        public Window GetView(ViewModelBase viewModel)
        {
            Window view = null;
            if (_links.TryGetValue(viewModel, out view))
            {
                return view;
            }

            return null;
        }
    }
}
