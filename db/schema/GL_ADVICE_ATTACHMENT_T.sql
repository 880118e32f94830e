-- GL_ADVICE_ATTACHMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: GLAdviceService.cs
create table gl_advice_attachment_t (
    org_id            numeric,
    branch_id         numeric,
    advice_no         varchar,
    advice_type       varchar,
    attachment        varchar,
    attachment_no     numeric,
    description       varchar,
    fiscal_year       varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
