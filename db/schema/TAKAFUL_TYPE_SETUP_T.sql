-- TAKAFUL_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.PendingMemberReport.cs, ZealUploadUtilityService.BenefitsFundsCountries.cs
create table takaful_type_setup_t (
    org_id      numeric,
    active      varchar,
    description  varchar,
    takaful_type  varchar,
    created_by  varchar,
    creation_date  timestamp(0)
);
