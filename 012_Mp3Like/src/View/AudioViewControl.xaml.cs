namespace Mp3Like.View
{
    /// <summary>
    /// The audio list of the project with the player that previews its files
    /// (AudioListViewModel).
    /// </summary>
    public partial class AudioViewControl
    {
        public AudioViewControl()
        {
            InitializeComponent();
        }
    }
}
