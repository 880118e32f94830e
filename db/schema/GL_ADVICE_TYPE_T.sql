-- GL_ADVICE_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AdviceInquery.aspx.cs, CommonParamsGLService.cs, CommissionCycleProcessService.cs, PostingService.cs and 8 more
create table gl_advice_type_t (
    org_id               numeric,
    active               varchar,
    advice_description   varchar,
    advice_group         varchar,
    advice_payment_type  varchar,
    advice_type          varchar,
    auto_tag             varchar,
    knockoff_tag         varchar,
    target_voucher_type  varchar,
    created_by           varchar,
    creation_date        timestamp(0)
);
