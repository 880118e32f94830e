-- IL_UNDWT_AUTH_MATRIXDTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocUtilityOp.ILAS.cs, ProposalEntryViewerService.cs, UnderwritingAuthorityMatrixService.cs
create table il_undwt_auth_matrixdtl_t (
    org_id                numeric,
    application_id        varchar,
    active                varchar,
    authority_limit       numeric,
    authority_type        varchar,
    effective_end_date    timestamp(0),
    effective_start_date  timestamp(0),
    loading_type          varchar,
    score_from            numeric,
    score_to              numeric,
    serial_no             numeric,
    tsar                  numeric,
    username              varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
