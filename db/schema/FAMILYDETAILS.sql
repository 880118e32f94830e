-- FAMILYDETAILS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CandidateService.cs, EmployeeSetupService.cs
create table familydetails (
    org_id              numeric,
    addby               varchar,
    adddate             timestamp(0),
    birthdate           timestamp(0),
    cnicoffamilymember  varchar,
    editby              varchar,
    editdate            timestamp(0),
    eligibleformedical  varchar,
    employeeid          varchar,
    familydetailid      varchar,
    name                varchar,
    relationship        numeric,
    relativegender      numeric
);
