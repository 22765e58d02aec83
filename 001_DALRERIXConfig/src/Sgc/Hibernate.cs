namespace DALRERIX.Config.Sgc
{
    /// <summary>
    /// SgcUnit.Hibernate values by their meaning.
    /// </summary>
    public static class Hibernate
    {
        /// <summary>The unit is hibernating.</summary>
        public const SgcUnit.HibernateOption Hibernated = SgcUnit.HibernateOption.HibernateEnabled;
    }
}
