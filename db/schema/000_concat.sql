-- Oracle's || treats NULL as an empty string ('a' || NULL is 'a'); PostgreSQL's gives NULL. This operator, found
-- before pg_catalog's on the app's search_path (oracle, public, pg_catalog), concatenates as Oracle does.
create function public.ora_concat(a text, b text) returns text language sql immutable as
    $$ select case when a is null and b is null then null else concat(a, b) end $$;
create operator public.|| (leftarg = text, rightarg = text, function = public.ora_concat);
