-- GL_DOC_SETTLEMENT_HD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: SettlementEntryGLService.cs
create table gl_doc_settlement_hd_t (
    org_id        numeric,
    branch_id     numeric,
    cancel_date   timestamp(0),
    cancel_flag   varchar,
    lock_flag     varchar,
    pmd_ref_no    varchar,
    post_flag     varchar,
    sett_amount   numeric,
    sett_date     timestamp(0),
    sett_no       numeric,
    sett_remarks  varchar
);
