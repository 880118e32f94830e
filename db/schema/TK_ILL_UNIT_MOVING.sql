-- TK_ILL_UNIT_MOVING: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildProposalEntry.cs
create table tk_ill_unit_moving (
    org_id             numeric,
    branch_id          numeric,
    application_id     varchar,
    allocation_type    numeric,
    document_no        varchar,
    document_type      varchar,
    document_year      varchar,
    endorsement_no     varchar,
    fund_code          numeric,
    issue_count        varchar,
    main_product_code  numeric,
    niv                varchar,
    record_type        varchar,
    sub_product_code   numeric,
    takaful_type       varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
