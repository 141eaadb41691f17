using ReactiveUI;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// What a generic save dialog is opened for: the kind of items it picks, and whether the
    /// object they are picked for is not saved yet.
    /// </summary>
    public class GenericSaveModel
    {
        public GenericSaveModel(IScreen screen, GenericSaveModalView modalView, bool isNew)
        {
            HostScreen = screen;
            ModalView = modalView;
            IsNew = isNew;
        }

        public IScreen HostScreen { get; }

        public GenericSaveModalView ModalView { get; }

        public bool IsNew { get; }
    }
}
