-- GL_DOC_TYPE_ATTACHMENT_MAP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsILASService.cs, ProposalEntryService.ProfileLookups.cs
create table gl_doc_type_attachment_map_t (
    org_id           numeric,
    application_id   varchar,
    active           varchar,
    attachment_code  numeric,
    customer_access  varchar,
    doc_type         varchar,
    undwt_tag        varchar
);
