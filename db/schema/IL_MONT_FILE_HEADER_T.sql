-- IL_MONT_FILE_HEADER_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: MonxMontService.cs
create table il_mont_file_header_t (
    org_id        numeric,
    created_date  timestamp(0),
    file_name     varchar,
    partner_id    numeric,
    created_by    varchar,
    serial_no     numeric,
    from_date     timestamp(0),
    to_date       timestamp(0),
    no_of_policies numeric,
    total_contribution numeric
);
