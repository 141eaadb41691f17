using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// The outcome of writing a credential to a card.
    /// </summary>
    public class WriteToCardInfo : ReactiveObject
    {
        private WriteToCardState _writeToCardState;
        private Credential _updatedCredential;

        public WriteToCardState WriteToCardState { get => _writeToCardState; set => this.RaiseAndSetIfChanged(ref _writeToCardState, value); }

        /// <summary>
        /// The credential as written to the card.
        /// </summary>
        public Credential UpdatedCredential { get => _updatedCredential; set => this.RaiseAndSetIfChanged(ref _updatedCredential, value); }
    }
}
