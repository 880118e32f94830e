-- IL_DECISION_REASON_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, UnderwritingEntryService.cs, ReportsService.TrialBalanceAndLetter.cs, ReportsService.AddressAndTaskExtract.cs
create table il_decision_reason_setup_t (
    org_id       numeric,
    active       varchar,
    reason_code  numeric,
    reason_desc  varchar
);
