-- GLAS_CONDITION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, CommonParamsGLASService.PlanParameters.cs, CommonParamsGLASService.cs, CommonParamsGroupHealthService.cs and 1 more
create table glas_condition_t (
    org_id             numeric,
    application_id     varchar,
    active             varchar,
    benefit_code       numeric,
    cn_desc            varchar,
    cn_text_policy     varchar,
    cn_text_quotation  varchar,
    cond_code          varchar,
    default_tag        varchar,
    print_order        varchar
);
