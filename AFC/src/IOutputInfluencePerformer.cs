namespace AFC {
    /// <summary>
    /// Интерфейс, позволяющий управлять выходным воздействием
    /// </summary>
    public interface IOutputInfluencePerformer {
        /// <summary>
        /// Возвращает признак реализации выходного воздействия
        /// </summary>
        /// <param name="z">Идентификатор выходного воздействия</param>
        /// <param name="automat">Автомат, вызвавший выходное воздействие</param>
        /// <returns>true, если выходное воздействие реализовано данным интерфейсом</returns>
        bool ImplementsInfluence(int z, Automat automat);
        /// <summary>
        /// Метод вызывается при выдаче воздействия данного типа.
        /// </summary>
        /// <param name="z">Идентификатор установленного воздействия</param>
        /// <param name="automat">Ссылка на автомат, установивший соответствующее значение</param>
        /// <param name="eventContext">Контекст выполняющегося события, для которого поставлено воздействие. Может быть null.</param>
        /// <param name="automatContext">Контекст автомата. Может быть неравным null</param>
        void PerformInfluence(int z, Automat automat, object eventContext, object automatContext);
    }
}
