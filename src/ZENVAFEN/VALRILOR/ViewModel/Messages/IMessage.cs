namespace ZENVAFEN.VALRILOR.ViewModel.Messages {
    /// <summary>
    /// Marks a class as a message that view models send through the messenger.
    /// </summary>
    public interface IMessage {
    }
}
