namespace ZENVAFEN.VALRILOR.ViewModel.Messages {
    /// <summary>
    /// Indicates that the caller has made a modification.
    /// </summary>
    public class ModificationMadeMessage : IMessage {
    }
}
