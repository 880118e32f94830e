-- TK_AGENCY_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, ZealUploadUtilityService.AgenciesAndRequirements.cs
create table tk_agency_setup_t (
    org_id       numeric,
    agency_code  numeric,
    agency_desc  varchar,
    active       varchar,
    overriding_rate  varchar,
    reference_no  varchar,
    remarks      varchar,
    created_by   varchar,
    creation_date  timestamp(0)
);
