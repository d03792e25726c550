namespace ReactionTimer
{
    public class MainViewModel
    {
        public bool IsDataLoaded { get; private set; }

        /// <summary>
        /// The pages read their times from IsolatedStorageSettings themselves, so there is nothing
        /// more to load.
        /// </summary>
        public void LoadData()
        {
            IsDataLoaded = true;
        }
    }
}
