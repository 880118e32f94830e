-- REPORT: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UWReport.aspx.cs, UnitReport.aspx.cs
create table report (
    report      varchar
);
