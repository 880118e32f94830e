-- RUNPAYROLLHISTORY: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: RollbackRunPayrollService.cs, RunPayrollService.cs
create table runpayrollhistory (
    org_id               numeric,
    end_date             timestamp(0),
    payrollcalanderid    numeric,
    paytimeperiodid      numeric,
    runactivity          varchar,
    runpayrollhistoryid  numeric,
    start_date           timestamp(0),
    created_by           varchar,
    creation_date        timestamp(0)
);
