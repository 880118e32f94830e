-- Oracle's UPPER/LOWER take a number and hand back its text (SM_USERS_T.userid is numeric and the code
-- calls upper(userid)); PostgreSQL has them for text only: "function upper(numeric) does not exist".
create or replace function public.upper(numeric) returns text language sql immutable strict as 'select upper($1::text)';
create or replace function public.lower(numeric) returns text language sql immutable strict as 'select lower($1::text)';
