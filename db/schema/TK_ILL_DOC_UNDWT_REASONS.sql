-- TK_ILL_DOC_UNDWT_REASONS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UnderwritingEntryService.cs, ReportsService.WithdrawalAndLapsed.cs, ReportsService.TrialBalanceAndLetter.cs, ReportsService.AddressAndTaskExtract.cs and 2 more
create table tk_ill_doc_undwt_reasons (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    issue_count        varchar,
    main_product_code  numeric,
    reason_code        numeric,
    reason_desc        varchar,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
