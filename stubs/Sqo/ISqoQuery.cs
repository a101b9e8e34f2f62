// Stand-in for Siaqodb's query type ISqoQuery<T> (namespace Sqo): what Siaqodb.Cast<T>() and the
// Sqo query extensions return; enumerating it runs the query over the stored objects.
using System.Collections.Generic;

namespace Sqo
{
    public interface ISqoQuery<T> : IEnumerable<T>
    {
    }
}
