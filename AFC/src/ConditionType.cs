namespace AFC {
    /// <summary>
    /// Определяет тип условия
    /// </summary>
    public enum ConditionType {
        /// <summary>
        /// And and Or combine child conditions; ValueCondition marks a leaf node.
        /// </summary>
        AndCondition, OrCondition, ValueCondition
    }
}
