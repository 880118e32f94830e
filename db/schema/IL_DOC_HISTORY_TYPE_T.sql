-- IL_DOC_HISTORY_TYPE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DocHistoryService.cs
create table il_doc_history_type_t (
    history_type_desc  varchar,
    history_type_id    numeric
);
