-- MUST: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: BulkPMDPostingService.cs
create table must (
    equal       varchar,
    less        varchar,
    process     varchar,
    than        varchar
);
