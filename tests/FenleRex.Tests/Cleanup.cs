using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace FenleRex.Tests
{
    /// <summary>
    /// What a test made, undone at its end, the latest first: rows deleted by a table and its exact key (column, value,
    /// column, value ...), or steps of their own (a route that undoes what the test made, a delete of its own).
    /// </summary>
    internal sealed class Cleanup
    {
        readonly List<Action> steps = new List<Action>();

        public void Add(string table, params object[] key)
        {
            steps.Add(() =>
            {
                var p = new List<OracleParameter>();
                Db.Execute("delete from " + table + " where " + Where(key, p), p.ToArray());
            });
        }

        /// <summary>A step of its own (a route that undoes what the test made).</summary>
        public void Then(Action step) { steps.Add(step); }

        public void Run()
        {
            foreach (var step in Enumerable.Reverse(steps))
                step();
        }

        /// <summary>The condition of a key (column, value, column, value ...), its values as parameters.</summary>
        internal static string Where(object[] key, List<OracleParameter> p)
        {
            var cond = new List<string>();
            for (int i = 0; i < key.Length; i += 2)
            {
                // compared as text: the document tables give the same key column different types
                cond.Add("cast(" + key[i] + " as varchar) = :K" + i);
                p.Add(new OracleParameter("K" + i, Convert.ToString(key[i + 1])));
            }
            return string.Join(" and ", cond);
        }
    }
}
