// Stand-in for Siaqodb's query implementation (namespace Sqo): a lazy query over the stored objects.
// Each enumeration takes a fresh snapshot of the store, so storing objects while enumerating is safe.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sqo
{
    internal sealed class SqoQuery<T> : ISqoQuery<T>
    {
        private readonly Func<IEnumerable<T>> source;

        public SqoQuery(Func<IEnumerable<T>> source)
        {
            this.source = source;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return source().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
