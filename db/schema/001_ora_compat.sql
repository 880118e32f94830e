-- Oracle's TO_CHAR(text) hands the text back; orafce has TO_CHAR for numbers and dates only, so
-- to_char(varchar_col) stopped with "function to_char(character varying) does not exist".
create or replace function public.to_char(text) returns text language sql immutable strict as 'select $1';
-- Oracle's RR (RRRR) in a date format is the year in two (four) digits; PostgreSQL printed it as it is
-- (AgentSetupService.GetAgentHierarchy's TO_CHAR(.., 'DD-Mon-RR') gave "14-Dec-RR").
create or replace function public.to_char(timestamp, text) returns text language sql stable strict
    as 'select pg_catalog.to_char($1, regexp_replace(regexp_replace($2, ''RRRR'', ''YYYY'', ''gi''), ''RR'', ''YY'', ''gi''))';
