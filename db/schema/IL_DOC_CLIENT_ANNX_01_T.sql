-- IL_DOC_CLIENT_ANNX_01_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportForWebFormChildAnnexture01.cs
-- The code names no column of it: its columns are built at run time (copied or uploaded).
create table il_doc_client_annx_01_t ();
