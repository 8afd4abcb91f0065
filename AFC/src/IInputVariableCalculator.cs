namespace AFC {
    /// <summary>
    /// Интерфейс, позволяющий обрабатывать входную переменную
    /// </summary>
    public interface IInputVariableCalculator {
        /// <summary>
        /// Возвращает признак реализации входной переменной с заданным идентификатором
        /// </summary>
        /// <param name="x">идентификатор входной переменной</param>
        /// <param name="automat">вызвавший автомат</param>
        /// <returns>true, если переменная поддерживается данным интерфейсом</returns>
        bool ImplementsVariable(int x, Automat automat);
        /// <summary>
        /// Метод расчета значения входной переменной. Вызывается при работе автомата если она подключена к нему.
        /// </summary>
        /// <param name="x">Идентификатор запрашиваемой входной переменной</param>
        /// <param name="automat">Ссылка на автомат, для которого требуется вычисление</param>
        /// <param name="eventContext">Контекст поступившего события, для которого выполняется расчет. Может быть null.</param>
        /// <param name="automatContext">Контекст автомата, в котором выполняется расчет. Может быть null.</param>
        /// <returns>значение входной переменной для данного автомата</returns>
        bool CalculateVariable(int x, Automat automat, object eventContext, object automatContext);
    }
}
