/*
 * Turns a data reader into a lazy sequence of objects, one per row, built by the supplied
 * callback.
 */
using System.Collections.Generic;
using System.Data;

namespace Ralreren.ATS.Patch
{
    public static class MapHelper
    {
        public static IEnumerable<T> GetEnumerator<T>(this IDataReader reader, System.Func<IDataRecord, T> BuildObject)
        {
            // Rows are read only as the sequence is enumerated. The reader is disposed when
            // enumeration ends or is abandoned, so the sequence works once.
            using (reader)
            {
                while (reader.Read())
                {
                    yield return BuildObject(reader);
                }
            }
        }
    }
}
