-- AML_DOCUMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UNListService.cs
create table aml_document_t (
    city_of_issue      varchar,
    country_of_issue   varchar,
    date_of_issue      timestamp(0),
    document_id        numeric,
    doc_number         varchar,
    header_id          numeric,
    issuing_country    varchar,
    note               varchar,
    type_of_document   varchar,
    type_of_document2  varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
