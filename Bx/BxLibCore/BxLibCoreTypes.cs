// Small types of the framework core: the user-facing exception, comparison operators of QueryFilterBuilder,
// number kinds of the company's decimal settings, and the debug trace object of the importers.
using System;

namespace BxLibCore
{
    /// <summary>An error whose message is meant for the user (no technical detail).</summary>
    public class BxUserException : Exception
    {
        public BxUserException(string message) : base(message)
        {
        }
    }

    /// <summary>The comparison of a (column, operation, value) triple of BxCoreUtility.QueryFilterBuilder.</summary>
    public enum BxOperation
    {
        Equal,
        GreaterThanOrEqual,
        LessThanOrEqual
    }

    /// <summary>The kinds of numbers the company sets its decimal places for (OADM).</summary>
    public enum BxNumberType
    {
        Sum,
        Rate,
        Measure,
        Price,
        Quantity,
        Percent
    }

    /// <summary>Collects nothing: the importers create one per imported object, and nothing reads it.</summary>
    public class BxDebugValueTrace
    {
    }
}
