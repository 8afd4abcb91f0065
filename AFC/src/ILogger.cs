/*
 * Declares the callbacks a log attached to an automat receives about its creation and destruction,
 * configuration changes, event handling, input variable requests, output influences, transfers,
 * state entry and attached components. Every method takes the Automat first and returns nothing.
 */
namespace AFC {
    /// <summary>
    /// Интерфейс, который должен реализовывать журнал, подсоединяемый к автомату
    /// </summary>
    public interface ILogger {
        /// <summary>
        /// Old and new values are passed together so a log can record both sides of a change, as
        /// also for FirstYChanged and CalculationModeChanged.
        /// </summary>
        void SchemeChanged(Automat automat, AutomatScheme oldScheme, AutomatScheme newScheme);
        void FirstYChanged(Automat automat, int oldFirstY, int newFirstY);
        void CalculationModeChanged(Automat automat, CalculationMode oldMode, CalculationMode newMode);
        void AutomatCreated(Automat automat);
        void AutomatDestroyed(Automat automat);
        void EventRaised(Automat automat, int e, object eventContext);
        void PreCalculationStarted(Automat automat);
        void PreCalculationFinished(Automat automat, System.Collections.Hashtable variableValues);
        void EventProcessingFinished(Automat automat, int e, int oldY, bool transfered);
        void InputVariableAsked(Automat automat, int x);
        /// <summary>
        /// Both this and PreCalculatedValueReturned carry the returned bool, so a log can tell
        /// which source supplied x's value.
        /// </summary>
        void CashedValueReturned(Automat automat, int x, bool val);
        void PreCalculatedValueReturned(Automat automat, int x, bool val);
        void VariableCalculationStarted(Automat automat, int x);
        void VariableCalculationFinished(Automat automat, int x, bool val);
        void OutputInfluenceCalled(Automat automat, int z);
        void OutputInfluenceFinished(Automat automat, int z);
        void TransferCheckingStarted(Automat automat, int t);
        void TransferCheckingFailed(Automat automat, int t);
        void TransferRealizationStarted(Automat automat, int t);
        void TransferRealizationFinished(Automat automat, int t);
        void StateEnteringStarted(Automat automat, int y);
        /// <summary>
        /// Added and removed callbacks come in pairs for loggers, input calculators and output
        /// performers, each receiving the object involved.
        /// </summary>
        void LoggerAdded(Automat automat, ILogger logger);
        void LoggerRemoved(Automat automat, ILogger logger);
        void InputAdded(Automat automat, IInputVariableCalculator input);
        void InputRemoved(Automat automat, IInputVariableCalculator input);
        void OutputAdded(Automat automat, IOutputInfluencePerformer output);
        void OutputRemoved(Automat automat, IOutputInfluencePerformer output);
    }
}
