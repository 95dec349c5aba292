using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ZENVAFEN.Core
{
    /// <summary>
    /// Helpers shared by the view models.
    /// </summary>
    public static class Utility
    {
        #region GetName
        /// <summary>
        /// Gets the name of the property or field that the expression reads, such as "IsSelected"
        /// for <c>item =&gt; item.IsSelected</c>.
        /// </summary>
        public static string GetName<T, TResult>(Expression<Func<T, TResult>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
        #endregion

        #region Swap
        /// <summary>
        /// Swaps the items at the two indexes in place.
        /// </summary>
        public static void Swap<T>(IList<T> list, int index1, int index2)
        {
            T item = list[index1];
            list[index1] = list[index2];
            list[index2] = item;
        }
        #endregion
    }
}
