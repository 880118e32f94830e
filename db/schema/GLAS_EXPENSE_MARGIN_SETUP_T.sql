-- GLAS_EXPENSE_MARGIN_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, CommonParamsGLASService.SubProductMappings.cs, CommonParamsGLASService.PendingMemberReport.cs, DocumentEntryService.cs and 1 more
create table glas_expense_margin_setup_t (
    org_id              numeric,
    active              varchar,
    loading_percentage  numeric,
    margin_code         numeric,
    margin_desc         varchar,
    loading_percent     varchar,
    created_by          varchar,
    creation_date       timestamp(0)
);
