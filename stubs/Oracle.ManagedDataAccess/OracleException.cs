// Stand-in for Oracle's ODP.NET, handing on to Npgsql (PostgreSQL with the orafce extension).
// Server errors come back as OracleException; common SQLSTATEs get Oracle's error number and an
// "ORA-nnnnn: " prefix. A database function may raise 'ORA-2nnnn: text' to choose its number.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleException : DbException
    {
        public int Number { get; private set; }

        OracleException(string message, int number, Exception inner) : base(message, inner) { Number = number; }

        internal static OracleException Make(int number, string text)
        {
            return new OracleException("ORA-" + number.ToString("00000") + ": " + text, number, null);
        }

        static readonly Dictionary<string, int> Numbers = new Dictionary<string, int>
        {
            { "23505", 1 },     // unique constraint violated
            { "23502", 1400 },  // cannot insert NULL
            { "23503", 2291 },  // integrity constraint violated
            { "22001", 12899 }, // value too large for column
            { "22003", 1438 },  // value larger than precision
            { "22012", 1476 },  // divisor is equal to zero
            { "22P02", 1722 },  // invalid number
            { "22007", 1861 },  // literal does not match format string
            { "22008", 1861 },
            { "42P01", 942 },   // table or view does not exist
            { "42703", 904 },   // invalid identifier
            { "42601", 900 },   // invalid SQL statement
            { "42883", 904 },
            { "57014", 1013 },  // user requested cancel
            { "40P01", 60 },    // deadlock
            { "55P03", 54 },    // resource busy
            { "21000", 1427 },  // single-row subquery returns more than one row
        };

        internal static OracleException From(Exception e)
        {
            var oe = e as OracleException;
            if (oe != null) return oe;
            var pg = e as PostgresException;
            if (pg == null)
                return new OracleException(e.Message, 0, e);
            string text = pg.MessageText;
            var m = Regex.Match(text ?? "", @"^ORA-(\d{5}):");
            if (m.Success) return new OracleException(text, int.Parse(m.Groups[1].Value), e);
            int number;
            if (!Numbers.TryGetValue(pg.SqlState, out number))
                return new OracleException(pg.SqlState + ": " + text, 0, e);
            return new OracleException("ORA-" + number.ToString("00000") + ": " + text, number, e);
        }
    }
}
