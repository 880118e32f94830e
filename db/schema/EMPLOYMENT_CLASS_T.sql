-- EMPLOYMENT_CLASS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildEmploymentSetup.cs, ProposalEntryService.PostingAndRevision.cs
create table employment_class_t (
    org_id               numeric,
    employment_class     varchar,
    employment_class_id  varchar,
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
