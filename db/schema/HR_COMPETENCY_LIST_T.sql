-- HR_COMPETENCY_LIST_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsHRMSService.cs, CommonParamsService.cs, DBServiceChildCompetencyTemplate.cs, ZealUploadUtilityService.ClearanceAndSubLedger.cs and 2 more
create table hr_competency_list_t (
    org_id                       numeric,
    code                         numeric,
    competency_id                numeric,
    competency_list_description  varchar,
    competency_list_id           varchar,
    competency_list_name         varchar,
    competency_list_status       numeric,
    created_by                   varchar,
    creation_date                timestamp(0)
);
