-- IL_DOC_ATTACH_POLICY_HOLD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: PolicyHoldReleaseService.cs
create table il_doc_attach_policy_hold_t (
    org_id            numeric,
    document_ref_key  varchar,
    process_id        numeric
);
