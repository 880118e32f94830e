-- IL_DOC_ADDRESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ADNTPSS.aspx.cs, AgentTransferLetters.aspx.cs, ApologyLetter.aspx.cs, ApplicationFormVELMEBEX.aspx.cs and 45 more
create table il_doc_address_t (
    org_id                numeric,
    branch_id             numeric,
    application_id        varchar,
    address_description   varchar,
    address_type          numeric,
    city_code             numeric,
    client_code           varchar,
    correspondence_tag    varchar,
    country_code          varchar,
    current_address       varchar,
    current_address_desc  varchar,
    current_city          numeric,
    current_country       varchar,
    current_state         varchar,
    document_no           varchar,
    document_type         varchar,
    document_year         varchar,
    endorsement_no        varchar,
    entry_type            varchar,
    issue_count           varchar,
    main_product_code     numeric,
    record_type           varchar,
    sr_no                 numeric,
    state_code            numeric,
    sub_product_code      numeric,
    takaful_type          varchar,
    zip_code              varchar,
    created_by            varchar,
    creation_date         timestamp(0)
);
