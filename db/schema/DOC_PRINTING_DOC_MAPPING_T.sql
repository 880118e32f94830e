-- DOC_PRINTING_DOC_MAPPING_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMLLetter.aspx.cs, AMLLetterWelcome.aspx.cs, AMLLetterNew.aspx.cs, LapsedLetterandFeedbackForm.aspx.cs and 3 more
create table doc_printing_doc_mapping_t (
    org_id             numeric,
    application_id     varchar,
    active             varchar,
    designation        varchar,
    doctype_code       varchar,
    doc_printing_code  varchar,
    person_name        varchar
);
