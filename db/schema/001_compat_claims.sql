-- Compatibility functions for the claims area.
-- ora_dmy_text: Oracle's TO_DATE(value, 'dd/mm/yyyy') also reads a month name where the format says MM
-- ("01-Dec-2026"); the Oracle stand-in passes such a bound value through this function, which puts the month's
-- number for its name and leaves any other text as it is; '' it reads as NULL, as Oracle does (TO_DATE('', ...) is NULL).
create or replace function public.ora_dmy_text(v text) returns text language sql immutable as $$
    select case when v = '' then null
                when m is null then v
                when strpos('janfebmaraprmayjunjulaugsepoctnovdec', lower(substr(m[2], 1, 3))) = 0 then v
                else m[1] || lpad(((strpos('janfebmaraprmayjunjulaugsepoctnovdec', lower(substr(m[2], 1, 3))) + 2) / 3)::text, 2, '0') || m[3]
           end
      from (select regexp_match(v, '^(\s*\d{1,2}[-/ .])([A-Za-z]{3,9})([-/ .].*)$') m) s
$$;
