-- MORTALITY_RATE: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, MortalityRateService.cs
create table mortality_rate (
    age           numeric,
    created_date  timestamp(0),
    mortalityid   numeric,
    rate          numeric,
    updated_by    varchar,
    updated_date  timestamp(0),
    year          numeric,
    created_by    varchar
);
