-- AM_DESIGNATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, AgentAptLetter.aspx.cs, ChangeOfReportingLineLetter.aspx.cs, CheckList.aspx.cs and 37 more
create table am_designation_t (
    org_id             numeric,
    designation_id     numeric,
    designation_level  numeric,
    designation_name   varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
