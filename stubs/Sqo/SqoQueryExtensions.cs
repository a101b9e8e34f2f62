// Stand-in for Siaqodb's LINQ provider (namespace Sqo, class SqoQueryExtensions): Where, Skip, Take,
// FirstOrDefault, LastOrDefault and Count on ISqoQuery<T>. Because the receiver is ISqoQuery<T>,
// these win over System.Linq's where both namespaces are imported, and they work in files that
// import only Sqo. Results keep the store's insertion order (LastOrDefault = newest stored); a row
// whose condition throws (e.g. a null owner in p.OwnerDoctor.Name) is left out.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Sqo
{
    public static class SqoQueryExtensions
    {
        public static ISqoQuery<T> Where<T>(this ISqoQuery<T> query, Expression<Func<T, bool>> expression)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));
            Func<T, bool> condition = null;
            return new SqoQuery<T>(() =>
            {
                if (condition == null)
                    condition = expression.Compile();
                return Filter(query, condition);
            });
        }

        public static ISqoQuery<T> Skip<T>(this ISqoQuery<T> query, int count)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            return new SqoQuery<T>(() => SkipRows(query, count));
        }

        public static ISqoQuery<T> Take<T>(this ISqoQuery<T> query, int count)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            return new SqoQuery<T>(() => TakeRows(query, count));
        }

        public static T FirstOrDefault<T>(this ISqoQuery<T> query)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            foreach (var item in query)
                return item;
            return default(T);
        }

        public static T LastOrDefault<T>(this ISqoQuery<T> query)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            T last = default(T);
            foreach (var item in query)
                last = item;
            return last;
        }

        public static int Count<T>(this ISqoQuery<T> query)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            int n = 0;
            foreach (var item in query)
                n++;
            return n;
        }

        private static IEnumerable<T> Filter<T>(IEnumerable<T> rows, Func<T, bool> condition)
        {
            foreach (var row in rows)
            {
                bool match;
                try
                {
                    match = condition(row);
                }
                catch (Exception)
                {
                    match = false;
                }
                if (match)
                    yield return row;
            }
        }

        private static IEnumerable<T> SkipRows<T>(IEnumerable<T> rows, int count)
        {
            foreach (var row in rows)
            {
                if (count > 0)
                {
                    count--;
                    continue;
                }
                yield return row;
            }
        }

        private static IEnumerable<T> TakeRows<T>(IEnumerable<T> rows, int count)
        {
            if (count <= 0)
                yield break;
            foreach (var row in rows)
            {
                yield return row;
                if (--count == 0)
                    yield break;
            }
        }
    }
}
