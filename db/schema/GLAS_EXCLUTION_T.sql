-- GLAS_EXCLUTION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, CommonParamsGLASService.PendingMemberReport.cs, CommonParamsGLASService.cs, CommonParamsGroupHealthService.cs and 1 more
create table glas_exclution_t (
    org_id             numeric,
    application_id     varchar,
    active             varchar,
    benefit_code       numeric,
    default_tag        varchar,
    exclusion_code     varchar,
    ex_desc            varchar,
    ex_text_policy     varchar,
    ex_text_quotation  varchar,
    print_order        varchar
);
