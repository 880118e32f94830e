-- TK_DOC_SETTLEMENT_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocumentEntryService.cs, SettlementEntryGLService.cs, PMDInquiryGTASService.cs, SettlementInquiryGLService.cs
create table tk_doc_settlement_hd_t (
    org_id          numeric,
    branch_id       numeric,
    advice_key      varchar,
    cancel_by       varchar,
    cancel_date     timestamp(0),
    cancel_flag     varchar,
    lock_flag       varchar,
    pmd_ref_no      varchar,
    pmd_ref_no_key  varchar,
    posted_by       varchar,
    posted_date     timestamp(0),
    post_flag       varchar,
    request_date    timestamp(0),
    sett_amount     numeric,
    sett_date       timestamp(0),
    sett_no         numeric,
    sett_remarks    varchar,
    sett_type       numeric,
    created_by      varchar
);
