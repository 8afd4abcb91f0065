namespace AFC {
    /// <summary>
    /// Обработчик событий об изменении
    /// </summary>
    public delegate void ObjectChangedEventHandler(ChangeEventRaiser sender);
}
