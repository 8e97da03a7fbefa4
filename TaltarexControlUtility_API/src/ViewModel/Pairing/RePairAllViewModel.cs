namespace TaltarexControlUtility_API.ViewModel.Pairing
{
    /// <summary>
    /// The pairing popup shown when every sensor must be added again; its cancel button finishes.
    /// </summary>
    public class RePairAllViewModel : PairingViewModel
    {
        public RePairAllViewModel(string message, bool isCancelButtonVisible) : base(message)
        {
            IsCancelButtonVisible = isCancelButtonVisible;
        }

        public bool IsCancelButtonVisible { get; }
    }
}
