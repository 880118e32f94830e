-- DOCUMENT_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, CommonParamsILASService.cs, CommonParamsService.cs, CommissionCycleProcessService.cs and 10 more
create table document_type_setup_t (
    org_id         numeric,
    description    varchar,
    document_type  varchar,
    -- read from select * by the posting services (PostingService.GetFinancial, PostingServiceILAS.GetFinancial)
    financial_tag  varchar,
    active         varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
