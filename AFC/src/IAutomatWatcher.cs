namespace AFC {
    /// <summary>
    /// Интерфейс наблюдателя за регистрацией автоматов
    /// </summary>
    public interface IAutomatWatcher {
        /// <summary>
        /// Called with the name under which the automat was registered or unregistered.
        /// </summary>
        void AutomatRegistered(string name);
        void AutomatUnregistered(string name);
    }
}
