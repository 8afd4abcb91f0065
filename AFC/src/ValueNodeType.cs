namespace AFC {
    /// <summary>
    /// Тип листового элемента в дереве условий
    /// </summary>
    public enum ValueNodeType {
        /// <summary>
        /// A leaf tests either an input variable or an event identifier.
        /// </summary>
        Variable, Event
    }
}
