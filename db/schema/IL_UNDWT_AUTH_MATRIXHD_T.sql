-- IL_UNDWT_AUTH_MATRIXHD_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildUnderwritingAuthorityMatrixScoreSetup.cs, DocUtilityOp.ILAS.cs, ProposalEntryViewerService.cs, UnderwritingAuthorityMatrixService.cs
create table il_undwt_auth_matrixhd_t (
    org_id          numeric,
    application_id  varchar,
    active          varchar,
    authority_type  varchar,
    record_type     varchar,
    username        varchar,
    created_by      varchar,
    creation_date   timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
