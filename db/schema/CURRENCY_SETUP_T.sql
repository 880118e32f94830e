-- CURRENCY_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: FenleRex.WelneLix.Reports.DocProposalReport.DocProposalReport.aspx.cs, CommonParamsGLASService.ClientsAndBenefits.cs, CommonParamsGLService.cs, DocumentEntryService.cs and 4 more
create table currency_setup_t (
    currency_code  varchar,
    currency_name  varchar,
    org_id         numeric,
    base_currency_flag  varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
