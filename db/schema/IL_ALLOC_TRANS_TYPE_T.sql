-- IL_ALLOC_TRANS_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: RI_Report.aspx.cs, ULIPContribution.aspx.cs, UnitReport.aspx.cs, UnitReportService.cs and 11 more
create table il_alloc_trans_type_t (
    org_id              numeric,
    active              varchar,
    calculation_type    varchar,
    commission_tag      varchar,
    deduction_type      varchar,
    display_order       numeric,
    report_group_code   varchar,
    retakaful_tag       varchar,
    surplus_tag         varchar,
    term_wise_tag       varchar,
    type_code           numeric,
    type_code_reversal  varchar,
    type_desc           varchar,
    reversal_tag        varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
