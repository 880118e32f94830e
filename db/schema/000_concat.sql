-- Oracle's || treats NULL as an empty string ('a' || NULL is 'a'); PostgreSQL's gives NULL. This operator, found
-- before pg_catalog's on the app's search_path (oracle, public, pg_catalog), concatenates as Oracle does.
create function public.ora_concat(a text, b text) returns text language sql immutable as
    $$ select case when a is null and b is null then null else concat(a, b) end $$;
create operator public.|| (leftarg = text, rightarg = text, function = public.ora_concat);
-- The same for a text joined with a value of another type (a number, a date): 'a' || NULL is 'a' there too, where
-- pg_catalog's textanycat/anytextcat give NULL.
create function public.ora_concat_any(a text, b anynonarray) returns text language sql immutable as
    $$ select case when a is null and b is null then null else concat(a, b) end $$;
create function public.ora_concat_any(a anynonarray, b text) returns text language sql immutable as
    $$ select case when a is null and b is null then null else concat(a, b) end $$;
create operator public.|| (leftarg = text, rightarg = anynonarray, function = public.ora_concat_any);
create operator public.|| (leftarg = anynonarray, rightarg = text, function = public.ora_concat_any);
