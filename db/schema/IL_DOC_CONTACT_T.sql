-- IL_DOC_CONTACT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, AgentTransferLetters.aspx.cs, ApologyLetter.aspx.cs, ApplicationFormVELMEBEX.aspx.cs and 41 more
create table il_doc_contact_t (
    org_id                 numeric,
    branch_id              numeric,
    application_id         varchar,
    client_code            varchar,
    code                   numeric,
    communication_channel  varchar,
    country_code           varchar,
    document_no            varchar,
    document_type          varchar,
    document_year          varchar,
    email                  varchar,
    endorsement_no         varchar,
    entry_type             varchar,
    home_phone             varchar,
    issue_count            varchar,
    main_product_code      numeric,
    mobile_phone           varchar,
    office_phone           varchar,
    phone1                 varchar,
    record_type            varchar,
    sub_product_code       numeric,
    takaful_type           varchar,
    whatsapp_no            varchar,
    created_by             varchar,
    creation_date          timestamp(0),
    last_updated_by        varchar,
    last_update_date       timestamp(0)
);
