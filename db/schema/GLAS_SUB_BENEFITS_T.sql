-- GLAS_SUB_BENEFITS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.RatesAndLoadings.cs, CommonParamsGLASService.PendingMemberReport.cs, CommonParamsService.cs, GHClaimRegistrationService.cs and 1 more
create table glas_sub_benefits_t (
    org_id            numeric,
    application_id    varchar,
    active            varchar,
    benefit_code      numeric,
    is_room_limit     varchar,
    sub_benefit_code  numeric,
    sub_benefit_desc  varchar
);
