using System;
using System.Linq.Expressions;

namespace Agilent.Jalnezo.SQLServerInstallWrapper
{
    /// <summary>
    /// Reads the name of a property from a lambda such as () => IsIntroPageOpen, so property
    /// change notifications need no hand-typed names.
    /// </summary>
    public static class PropertySupport
    {
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return ((MemberExpression)propertyExpression.Body).Member.Name;
        }
    }
}
