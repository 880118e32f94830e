-- Oracle's TO_CHAR(text) hands the text back; orafce has TO_CHAR for numbers and dates only, so
-- to_char(varchar_col) stopped with "function to_char(character varying) does not exist".
create or replace function public.to_char(text) returns text language sql immutable strict as 'select $1';
