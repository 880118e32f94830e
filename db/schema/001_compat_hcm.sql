-- HCM: Oracle functions the HCM SQL calls that PostgreSQL (with orafce) lacks.
-- TO_DATE of a value that is already a date: Oracle converts it through the session's date format and back,
-- which keeps the date; AnnouncementAndMappingService ('to_date(CURRENT_DATE) between to_date(b.DATE_FROM)
-- and to_date(b.DATE_TO)') needs it.
create or replace function public.to_date(p_value pg_catalog.date) returns timestamp(0)
    language sql immutable as 'select p_value::timestamp(0)';
create or replace function public.to_date(p_value pg_catalog.timestamp) returns timestamp(0)
    language sql immutable as 'select p_value::timestamp(0)';
