-- NON_FINANCIAL_SUB_ACTIVITY_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPMDPostingService.cs, CommonParamsGLASService.cs, AlterationServiceILAS.cs, AlterationTypeService.cs and 8 more
create table non_financial_sub_activity_t (
    org_id                    numeric,
    active                    varchar,
    activity_code             varchar,
    financial_tag             varchar,
    report_path               varchar,
    revise_il_tag             varchar,
    sub_activity_code         numeric,
    sub_activity_description  varchar,
    table_name                varchar,
    undwt_required_tag        varchar
);
