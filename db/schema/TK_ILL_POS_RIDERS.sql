-- TK_ILL_POS_RIDERS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, ReportForWebFormChildPSS.cs, PSSGBA.aspx.cs, CommonParamsGLASService.ClientsAndBenefits.cs and 10 more
create table tk_ill_pos_riders (
    org_id                       numeric,
    branch_id                    numeric,
    application_id               varchar,
    annual_loading_contribution  numeric,
    benefit_code                 numeric,
    contribution                 numeric,
    decision_code                numeric,
    document_no                  varchar,
    document_year                varchar,
    issue_count                  varchar,
    main_product_code            numeric,
    mode_contribution            numeric,
    mode_loading_contribution    numeric,
    mode_net_contribution        numeric,
    monthly_amount               numeric,
    net_contribution             numeric,
    payment_term                 numeric,
    rider_net_rate               numeric,
    rider_rate                   numeric,
    rider_term                   numeric,
    sa_percent                   numeric,
    sub_product_code             numeric,
    sum_assured                  numeric,
    created_by                   varchar,
    creation_date                timestamp(0)
);
