-- PL/pgSQL functions the programs call (SELECT fn(...), SELECT * FROM fn(...), stored procedures).
-- Codes shared by the rooms: rfp_type, room_surface_treatment_type and room_equipment_type.type
-- are 0 = not created, 1 = unique, 2 = from standard room (follows it), 3 = derived (standard room
-- data with the room's own changes), 4 = copied from a standard room (then unique).

-- ---------------------------------------------------------------- users and rights
CREATE FUNCTION _current_user() RETURNS text LANGUAGE sql STABLE AS $$ SELECT session_user::text $$;

-- Changes the password of the logged-in role (User.ChangePassword calls it as a stored procedure).
CREATE FUNCTION change_pw(pw text) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  IF pw IS NULL OR length(pw) = 0 THEN
    RAISE EXCEPTION 'empty password';
  END IF;
  EXECUTE format('ALTER ROLE %I PASSWORD %L', session_user, pw);
  UPDATE users SET password_changed = now() WHERE username = session_user;
  RETURN true;
END $$;

CREATE FUNCTION _is_user_admin() RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT COALESCE((SELECT rolsuper OR rolcreaterole FROM pg_roles WHERE rolname = session_user), false)
$$;

-- A project is visible to a user admin, and to a user in table users who is mapped to it in
-- user_project_map (a project with no mapped users is open to every user of the database).
CREATE FUNCTION can_see_this_project(p_project integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT EXISTS (SELECT 1 FROM project WHERE id = p_project)
     AND (_is_user_admin()
          OR (EXISTS (SELECT 1 FROM users WHERE username = session_user)
              AND (EXISTS (SELECT 1 FROM user_project_map WHERE project_id = p_project AND username = session_user)
                   OR NOT EXISTS (SELECT 1 FROM user_project_map WHERE project_id = p_project))))
$$;

-- Rights values: 1 = edit, 2/3 = read, 4 = none. Access to a flag of dynamic data follows the
-- user's rights for that part, and for articles the flags the user is mapped to.
CREATE FUNCTION can_access_this_rfp_flag(p_flag text) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT _is_user_admin() OR COALESCE((SELECT room_rights < 4 FROM users WHERE username = session_user), false)
$$;
CREATE FUNCTION can_access_this_room_surface_treatment_flag(p_flag text) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT _is_user_admin() OR COALESCE((SELECT room_surface_treatment_rights < 4 FROM users WHERE username = session_user), false)
$$;
CREATE FUNCTION can_access_this_article_flag(p_flag text) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT _is_user_admin()
      OR EXISTS (SELECT 1 FROM user_article_flag_map WHERE username = session_user AND flag_no = p_flag)
      OR (NOT EXISTS (SELECT 1 FROM user_article_flag_map WHERE username = session_user)
          AND COALESCE((SELECT equipment_rights < 4 FROM users WHERE username = session_user), false))
$$;
CREATE FUNCTION can_user_edit_in_tdb_contract(p_contract text, p_project integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT _is_user_admin()
      OR COALESCE((SELECT tdb_rights = 1 FROM users WHERE username = session_user), false)
      OR EXISTS (SELECT 1 FROM tdb_contract c WHERE c.no = p_contract AND c.project_id = p_project AND c.responsible = session_user)
$$;

CREATE FUNCTION get_preference(p_name text) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT COALESCE((SELECT value FROM user_preference WHERE username = session_user AND key = p_name ORDER BY id DESC LIMIT 1),
                  (SELECT value::text FROM preferences WHERE name = p_name LIMIT 1))
$$;

-- concat(text), the aggregate the programs' queries call (concat(a.name), concat(DISTINCT label)): the values joined by ', '.
CREATE FUNCTION _concat(p_all text, p_value text) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT concat_ws(', ', p_all, p_value) $$;
CREATE AGGREGATE concat(text) (SFUNC = _concat, STYPE = text);

-- ---------------------------------------------------------------- views
-- areas per room level, summed over the level and all levels below it
CREATE VIEW level_sqm_sum AS
  WITH RECURSIVE below(top, id) AS (
    SELECT id, id FROM room_function_structure
    UNION ALL SELECT b.top, f.id FROM room_function_structure f JOIN below b ON f.parent = b.id)
  SELECT l.id, l.project_id, l.parent, l.no, l.name, l.gross_area, l.net_area, l.gross_net_factor, l.designed_gross_area,
         COALESCE((SELECT sum(r.actual_sqm) FROM room r JOIN below b ON r.level = b.id WHERE b.top = l.id AND r.deleted IS NOT TRUE), 0) AS sum_aqtual,
         COALESCE((SELECT sum(r.programmed_sqm) FROM room r JOIN below b ON r.level = b.id WHERE b.top = l.id AND r.deleted IS NOT TRUE), 0) AS sum_programmed,
         l.net_area AS programmed_net_area, l.gross_area AS programmed_gross_area,
         COALESCE((SELECT sum(f.designed_gross_area) FROM room_function_structure f JOIN below b ON f.id = b.id WHERE b.top = l.id), 0) AS sum_designed_gross_area,
         COALESCE((SELECT sum(r.programmed_sqm * COALESCE(NULLIF(f.gross_net_factor, 0), 1)) FROM room r JOIN below b ON r.level = b.id JOIN room_function_structure f ON f.id = r.level WHERE b.top = l.id AND r.deleted IS NOT TRUE), 0) AS sum_gross_area,
         COALESCE((SELECT sum(r.programmed_sqm) FROM room r JOIN below b ON r.level = b.id WHERE b.top = l.id AND r.deleted IS NOT TRUE), 0) AS sum_net_area,
         (SELECT count(*) FROM room r JOIN below b ON r.level = b.id WHERE b.top = l.id AND r.deleted IS NOT TRUE)::integer AS no_rooms
  FROM room_function_structure l;

-- each room level's levels below it at any depth (child_id, its depth below parent_id as level): the plug-ins' level
-- filter, RoomLevelAreaFactory and RoomLevel's room count read a level's rooms with those of the levels below it
CREATE VIEW room_function_structure_tree_helper AS
  WITH RECURSIVE below(parent_id, child_id, level) AS (
    SELECT parent, id, 1 FROM room_function_structure WHERE parent IS NOT NULL
    UNION ALL SELECT b.parent_id, f.id, b.level + 1 FROM room_function_structure f JOIN below b ON f.parent = b.child_id)
  SELECT parent_id, child_id, level FROM below;

-- the articles as the article log (LogRecordManagerArticleData) joins them
CREATE VIEW article_all_view AS SELECT * FROM article;

-- ---------------------------------------------------------------- trees and numbers
CREATE FUNCTION room_level_depth(p_level integer) RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(id, parent, d) AS (
    SELECT id, parent, 1 FROM room_function_structure WHERE id = p_level
    UNION ALL SELECT f.id, f.parent, up.d + 1 FROM room_function_structure f JOIN up ON f.id = up.parent)
  SELECT max(d) FROM up
$$;
CREATE FUNCTION full_room_level_no(p_level integer) RETURNS text LANGUAGE sql VOLATILE AS $$
  WITH RECURSIVE up(id, parent, no, d) AS (
    SELECT id, parent, no, 0 FROM room_function_structure WHERE id = p_level
    UNION ALL SELECT f.id, f.parent, f.no, up.d + 1 FROM room_function_structure f JOIN up ON f.id = up.parent)
  SELECT string_agg(no::text, '.' ORDER BY d DESC) FROM up
$$;
CREATE FUNCTION full_room_level_no_and_name(p_level integer) RETURNS text LANGUAGE sql VOLATILE AS $$
  SELECT full_room_level_no(id) || ' ' || COALESCE(name, '') FROM room_function_structure WHERE id = p_level
$$;
-- true when p_level is p_parent or below it (IFCRoomWriter.IfcSyncRooms: the levels of the chosen ones)
CREATE FUNCTION room_level_is_child_or_self(p_level integer, p_parent integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(id, parent) AS (
    SELECT id, parent FROM room_function_structure WHERE id = p_level
    UNION ALL SELECT f.id, f.parent FROM room_function_structure f JOIN up ON f.id = up.parent)
  SELECT EXISTS (SELECT 1 FROM up WHERE id = p_parent)
$$;
-- true when p_above is the level of room p_room or one of its parents (Room.GetLevelsAboveRoom)
CREATE FUNCTION levels_above_room(p_room integer, p_above integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  SELECT room_level_is_child_or_self((SELECT level FROM room WHERE id = p_room), p_above)
$$;
-- returns record: the callers name the column (get_room_below_level(?) rid(rid int4))
CREATE FUNCTION get_room_below_level(p_level integer) RETURNS SETOF record LANGUAGE sql STABLE AS $$
  WITH RECURSIVE down(id) AS (
    SELECT p_level UNION ALL SELECT f.id FROM room_function_structure f JOIN down ON f.parent = down.id)
  SELECT r.id FROM room r JOIN down ON r.level = down.id
$$;

CREATE FUNCTION article_level_depth(p_level integer) RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(level_id, parent, d) AS (
    SELECT level_id, parent, 1 FROM article_func_structure WHERE level_id = p_level
    UNION ALL SELECT f.level_id, f.parent, up.d + 1 FROM article_func_structure f JOIN up ON f.level_id = up.parent)
  SELECT max(d) FROM up
$$;
CREATE FUNCTION full_article_level_no(p_level integer) RETURNS text LANGUAGE sql VOLATILE AS $$
  WITH RECURSIVE up(level_id, parent, no, d) AS (
    SELECT level_id, parent, no, 0 FROM article_func_structure WHERE level_id = p_level
    UNION ALL SELECT f.level_id, f.parent, f.no, up.d + 1 FROM article_func_structure f JOIN up ON f.level_id = up.parent)
  SELECT string_agg(no::text, '.' ORDER BY d DESC) FROM up
$$;
-- true when p_child lies below p_parent
CREATE FUNCTION article_level_is_child(p_parent integer, p_child integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(level_id, parent) AS (
    SELECT level_id, parent FROM article_func_structure WHERE level_id = p_child
    UNION ALL SELECT f.level_id, f.parent FROM article_func_structure f JOIN up ON f.level_id = up.parent)
  SELECT EXISTS (SELECT 1 FROM up WHERE parent = p_parent)
$$;
-- true when level p_above is the level of article p_article or above it
CREATE FUNCTION levels_above_article(p_article integer, p_above integer) RETURNS boolean LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(level_id, parent) AS (
    SELECT level_id, parent FROM article_func_structure WHERE level_id = (SELECT level_id FROM article WHERE article_id = p_article)
    UNION ALL SELECT f.level_id, f.parent FROM article_func_structure f JOIN up ON f.level_id = up.parent)
  SELECT EXISTS (SELECT 1 FROM up WHERE level_id = p_above)
$$;
CREATE FUNCTION get_article_below_level(p_level integer) RETURNS SETOF record LANGUAGE sql STABLE AS $$
  WITH RECURSIVE down(level_id) AS (
    SELECT p_level UNION ALL SELECT f.level_id FROM article_func_structure f JOIN down ON f.parent = down.level_id)
  SELECT a.article_id FROM article a JOIN down ON a.level_id = down.level_id
$$;

-- Function numbers (README "Database") for a row saved without one, and anew on a level change (a
-- room's level, or its no set to NULL as RoomManager.MoveRoom does; an article's level or parent).
CREATE FUNCTION _room_func_no() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE l integer;
BEGIN
  IF TG_OP = 'INSERT' AND COALESCE(NEW.room_func_no, '') <> '' THEN RETURN NEW; END IF;
  IF TG_OP = 'UPDATE' AND NEW.level IS NOT DISTINCT FROM OLD.level AND NEW.no IS NOT NULL THEN RETURN NEW; END IF;
  WITH RECURSIVE up(id, parent, d) AS (
    SELECT id, parent, 0 FROM room_function_structure WHERE id = NEW.level
    UNION ALL SELECT f.id, f.parent, up.d + 1 FROM room_function_structure f JOIN up ON f.id = up.parent)
  SELECT id INTO l FROM up WHERE room_level_depth(id) <= COALESCE(NULLIF(get_preference('func_no_room_level_depth'), '')::integer, 2) ORDER BY d LIMIT 1;
  WITH RECURSIVE down(id) AS (SELECT l UNION ALL SELECT f.id FROM room_function_structure f JOIN down ON f.parent = down.id)
  SELECT COALESCE(max(r.no), 0) + 1 INTO NEW.no FROM room r JOIN down ON r.level = down.id WHERE r.id <> NEW.id;
  NEW.room_func_no := full_room_level_no(l) || '.' || NEW.no;
  RETURN NEW;
END $$;
CREATE TRIGGER func_no BEFORE INSERT OR UPDATE OF level, no ON room FOR EACH ROW EXECUTE FUNCTION _room_func_no();
-- room_sqm: a row for each area name (sqm_name) on each room, made with the room or the name; Room.SetSqm only updates it.
CREATE FUNCTION _room_sqm() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  IF TG_TABLE_NAME = 'room' THEN
    INSERT INTO room_sqm (name, room, sqm) SELECT name, NEW.id, 0 FROM sqm_name;
  ELSE
    INSERT INTO room_sqm (name, room, sqm) SELECT NEW.name, id, 0 FROM room;
  END IF;
  RETURN NULL;
END $$;
CREATE TRIGGER room_sqm AFTER INSERT ON room FOR EACH ROW EXECUTE FUNCTION _room_sqm();
CREATE TRIGGER room_sqm AFTER INSERT ON sqm_name FOR EACH ROW EXECUTE FUNCTION _room_sqm();
-- room_name: a name renamed in the room name editor (RoomNameRecordName.Save updates only room_name) is renamed on its
-- rooms, descriptions and drawing names, as the editor reads them under the new name.
CREATE FUNCTION _room_name_rename() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  UPDATE room SET name = NEW.name WHERE name = OLD.name;
  UPDATE room_name_description SET name = NEW.name WHERE name = OLD.name;
  UPDATE room_drawing_name SET name = NEW.name WHERE name = OLD.name;
  RETURN NULL;
END $$;
CREATE TRIGGER room_name_rename AFTER UPDATE OF name ON room_name FOR EACH ROW WHEN (OLD.name IS DISTINCT FROM NEW.name) EXECUTE FUNCTION _room_name_rename();
-- rfp_view_type: a view type renamed in the view filter window (RFPViewFilterAdminDetailWindow.Edit updates only the
-- type) keeps its elements (rfp_view, read by the type's name).
CREATE FUNCTION _rfp_view_type_rename() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  UPDATE rfp_view SET type = NEW.type WHERE type = OLD.type;
  RETURN NULL;
END $$;
CREATE TRIGGER rfp_view_type_rename AFTER UPDATE OF type ON rfp_view_type FOR EACH ROW WHEN (OLD.type IS DISTINCT FROM NEW.type) EXECUTE FUNCTION _rfp_view_type_rename();
CREATE FUNCTION _article_func_no() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  IF TG_OP = 'INSERT' AND COALESCE(NEW.article_func_no, '') <> '' THEN RETURN NEW; END IF;
  IF TG_OP = 'UPDATE' AND NEW.level_id IS NOT DISTINCT FROM OLD.level_id AND NEW.parent_id IS NOT DISTINCT FROM OLD.parent_id THEN RETURN NEW; END IF;
  IF NEW.parent_id IS NULL THEN
    NEW.child_number := NULL;
    SELECT COALESCE(max(no), 0) + 1 INTO NEW.no FROM article WHERE level_id = NEW.level_id AND article_id <> NEW.article_id;
    NEW.article_func_no := full_article_level_no(NEW.level_id) || '.' || NEW.no;
  ELSE
    NEW.no := NULL;
    SELECT COALESCE(max(child_number), 0) + 1 INTO NEW.child_number FROM article WHERE parent_id = NEW.parent_id AND article_id <> NEW.article_id;
    NEW.article_func_no := (SELECT article_func_no FROM article WHERE article_id = NEW.parent_id) || '.' || NEW.child_number;
  END IF;
  RETURN NEW;
END $$;
CREATE TRIGGER func_no BEFORE INSERT OR UPDATE OF level_id, parent_id ON article FOR EACH ROW EXECUTE FUNCTION _article_func_no();
-- a child's number follows its parent's (<parent's number>.<child number>) when the parent's changes (moved to another level or parent).
CREATE FUNCTION _article_children_func_no() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  UPDATE article SET article_func_no = NEW.article_func_no || '.' || child_number WHERE parent_id = NEW.article_id;
  RETURN NULL;
END $$;
CREATE TRIGGER children_func_no AFTER UPDATE ON article FOR EACH ROW WHEN (OLD.article_func_no IS DISTINCT FROM NEW.article_func_no) EXECUTE FUNCTION _article_children_func_no();
-- article_children: a row for each article with a parent (article.parent_id): parent_id, the article as child_id.
CREATE FUNCTION _article_children() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  IF TG_OP <> 'INSERT' THEN DELETE FROM article_children WHERE child_id = OLD.article_id; END IF;
  IF TG_OP <> 'DELETE' AND NEW.parent_id IS NOT NULL THEN
    INSERT INTO article_children (article_func_no, article_id, child_id, parent_id) VALUES (NEW.article_func_no, NEW.article_id, NEW.article_id, NEW.parent_id);
  END IF;
  RETURN NULL;
END $$;
CREATE TRIGGER article_children AFTER INSERT OR UPDATE OF parent_id OR DELETE ON article FOR EACH ROW EXECUTE FUNCTION _article_children();
CREATE FUNCTION _standard_room_func_no() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  IF COALESCE(NEW.room_func_no, '') = '' THEN
    NEW.room_func_no := COALESCE(get_preference('func_no_std_room_prefix'), '') || COALESCE(get_preference('func_no_std_room_seperator'), '') || NEW.id;
  END IF;
  RETURN NEW;
END $$;
CREATE TRIGGER func_no BEFORE INSERT ON standard_room FOR EACH ROW EXECUTE FUNCTION _standard_room_func_no();
-- TIDA numbers (TdbSystem.Save and TdbComponent.Save read them back): a run number (no) when none is given, the
-- next under the system's classification in its project, or within the component's system; a system's
-- system_number is its classification's system_number '.' its run number, a component's component_number its
-- system's number '-' its classification and its run number. A system's new number renumbers its components.
CREATE FUNCTION _tdb_system_no() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  IF NEW.no IS NULL THEN
    SELECT COALESCE(max(no), 0) + 1 INTO NEW.no FROM tdb_system
    WHERE classification_id = NEW.classification_id AND project_id IS NOT DISTINCT FROM NEW.project_id AND id <> NEW.id;
  END IF;
  NEW.system_number := (SELECT system_number FROM tdb_system_classification WHERE id = NEW.classification_id) || '.' || NEW.no;
  RETURN NEW;
END $$;
CREATE TRIGGER system_number BEFORE INSERT OR UPDATE ON tdb_system FOR EACH ROW EXECUTE FUNCTION _tdb_system_no();
CREATE FUNCTION _tdb_component_no() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  IF NEW.no IS NULL THEN
    SELECT COALESCE(max(no), 0) + 1 INTO NEW.no FROM tdb_component WHERE system = NEW.system AND id <> NEW.id;
  END IF;
  NEW.component_number := (SELECT system_number FROM tdb_system WHERE id = NEW.system) || '-' || NEW.classification || NEW.no;
  RETURN NEW;
END $$;
CREATE TRIGGER component_number BEFORE INSERT OR UPDATE ON tdb_component FOR EACH ROW EXECUTE FUNCTION _tdb_component_no();
-- the system's components' numbers worked out again (by the trigger above) after its number changed
CREATE FUNCTION _tdb_system_components_no() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  UPDATE tdb_component SET component_number = NULL WHERE system = NEW.id;
  RETURN NULL;
END $$;
CREATE TRIGGER component_number AFTER UPDATE ON tdb_system FOR EACH ROW WHEN (NEW.system_number IS DISTINCT FROM OLD.system_number)
  EXECUTE FUNCTION _tdb_system_components_no();

CREATE FUNCTION tender_structure_level_depth(p_level integer) RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(level_id, parent, d) AS (
    SELECT level_id, parent, 1 FROM article_tender_structure WHERE level_id = p_level
    UNION ALL SELECT f.level_id, f.parent, up.d + 1 FROM article_tender_structure f JOIN up ON f.level_id = up.parent)
  SELECT max(d) FROM up
$$;
CREATE FUNCTION tendergroup_no(p_level integer) RETURNS text LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(level_id, parent, no, d) AS (
    SELECT level_id, parent, no, 0 FROM article_tender_structure WHERE level_id = p_level
    UNION ALL SELECT f.level_id, f.parent, f.no, up.d + 1 FROM article_tender_structure f JOIN up ON f.level_id = up.parent)
  SELECT string_agg(no::text, '.' ORDER BY d DESC) FROM up
$$;
CREATE FUNCTION tendergroup_name(p_level integer) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT tendergroup_no(level_id) || ' ' || COALESCE(name, '') FROM article_tender_structure WHERE level_id = p_level
$$;
-- The tender group (type 'T') a tender structure level belongs to: the level itself or the
-- nearest parent of type 'T'.
CREATE FUNCTION tendergroup_id(p_level integer, p_type text, p_parent integer) RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE up(level_id, parent, type, d) AS (
    SELECT p_level, p_parent, p_type, 0
    UNION ALL SELECT f.level_id, f.parent, f.type, up.d + 1 FROM article_tender_structure f JOIN up ON f.level_id = up.parent)
  SELECT COALESCE((SELECT level_id FROM up WHERE type = 'T' ORDER BY d LIMIT 1), p_level)
$$;
CREATE FUNCTION articles_below_tender_group(p_level integer) RETURNS SETOF record LANGUAGE sql STABLE AS $$
  WITH RECURSIVE down(level_id) AS (
    SELECT p_level UNION ALL SELECT f.level_id FROM article_tender_structure f JOIN down ON f.parent = down.level_id)
  SELECT a.article_id FROM article a JOIN down ON a.tender_id = down.level_id
$$;

-- the next number of a tender of tender group p_group (Tender.Save): the group's number, a dot, one past the
-- highest number after it that the group's tenders have (so no number is given twice after a delete)
CREATE FUNCTION create_tender_no(p_group integer) RETURNS text LANGUAGE sql AS $$
  WITH g(pre) AS (SELECT COALESCE(tendergroup_no(p_group) || '.', ''))
  SELECT pre || (SELECT COALESCE(max(substr(tender_no, length(pre) + 1)::numeric), 0) + 1 FROM tender
                 WHERE tender_structure_id = p_group AND left(tender_no, length(pre)) = pre
                   AND substr(tender_no, length(pre) + 1) ~ '^[0-9]+$')::text FROM g
$$;
CREATE FUNCTION create_agreement_no(p_tender integer) RETURNS text LANGUAGE sql AS $$
  SELECT COALESCE((SELECT tender_no FROM tender WHERE tender_id = p_tender), '') || '-'
         || (SELECT count(*) + 1 FROM agreement WHERE tender_id = p_tender)::text
$$;
CREATE FUNCTION create_order_no(p_agreement integer) RETURNS text LANGUAGE sql AS $$
  SELECT COALESCE((SELECT no FROM agreement WHERE agreement_id = p_agreement LIMIT 1), '') || '-'
         || (SELECT count(*) + 1 FROM tender_order WHERE agreement_id = p_agreement)::text
$$;
CREATE FUNCTION next_offer_no(p_tender integer) RETURNS integer LANGUAGE sql AS $$
  SELECT COALESCE(max(no), 0) + 1 FROM offer WHERE tender_id = p_tender
$$;

-- ---------------------------------------------------------------- field names
CREATE FUNCTION _fieldgroup_name(p_prefix text, p_flag text, p_group text, p_element text, p_field text) RETURNS text
LANGUAGE plpgsql STABLE AS $$
DECLARE g text; e text; f text;
BEGIN
  EXECUTE format('SELECT group_label FROM %I WHERE flag_no=$1 AND group_no=$2', p_prefix || '_group') INTO g USING p_flag, p_group;
  EXECUTE format('SELECT group_element_label FROM %I WHERE flag_no=$1 AND group_no=$2 AND group_element_no=$3', p_prefix || '_group_element')
    INTO e USING p_flag, p_group, p_element;
  EXECUTE format('SELECT COALESCE(field_label, description) FROM %I WHERE flag_no=$1 AND group_no=$2 AND group_element_no=$3 AND field_no=$4', p_prefix || '_field')
    INTO f USING p_flag, p_group, p_element, p_field;
  RETURN concat_ws(' - ', NULLIF(trim(g), ''), NULLIF(trim(e), ''), NULLIF(trim(f), ''));
END $$;
CREATE FUNCTION _field_name(p_prefix text, p_flag text, p_group text, p_element text, p_field text) RETURNS text
LANGUAGE plpgsql STABLE AS $$
DECLARE fl text;
BEGIN
  EXECUTE format('SELECT name FROM %I WHERE flag_no=$1', p_prefix || '_flag') INTO fl USING p_flag;
  RETURN concat_ws(' - ', fl, _fieldgroup_name(p_prefix, p_flag, p_group, p_element, p_field));
END $$;
CREATE FUNCTION get_rfp_fieldgroup_name(text, text, text, text) RETURNS text LANGUAGE sql STABLE AS $$ SELECT _fieldgroup_name('rfp', $1, $2, $3, $4) $$;
CREATE FUNCTION get_article_fieldgroup_name(text, text, text, text) RETURNS text LANGUAGE sql STABLE AS $$ SELECT _fieldgroup_name('article', $1, $2, $3, $4) $$;
CREATE FUNCTION get_fp_fieldgroup_name(text, text, text, text) RETURNS text LANGUAGE sql STABLE AS $$ SELECT _fieldgroup_name('function_program', $1, $2, $3, $4) $$;
CREATE FUNCTION get_rfp_field_name(text, text, text, text) RETURNS text LANGUAGE sql STABLE AS $$ SELECT _field_name('rfp', $1, $2, $3, $4) $$;
CREATE FUNCTION get_article_field_name(text, text, text, text) RETURNS text LANGUAGE sql STABLE AS $$ SELECT _field_name('article', $1, $2, $3, $4) $$;

-- ---------------------------------------------------------------- room data types
CREATE FUNCTION _type_text(p_type integer) RETURNS text LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE p_type WHEN 0 THEN 'Not created' WHEN 1 THEN 'Unique' WHEN 2 THEN 'Standard room'
                     WHEN 3 THEN 'Derived' WHEN 4 THEN 'Unique' END
$$;
CREATE FUNCTION room_rfp_type(p_room integer) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT _type_text(rfp_type) || COALESCE(' (' || (SELECT name FROM standard_room s WHERE s.id = r.rfp_standard_room) || ')', '')
  FROM room r WHERE id = p_room
$$;
CREATE FUNCTION room_surface_treatment_type(p_room integer) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT _type_text(room_surface_treatment_type)
         || COALESCE(' (' || (SELECT name FROM standard_room s WHERE s.id = r.room_surface_treatment_standard_room) || ')', '')
  FROM room r WHERE id = p_room
$$;
CREATE FUNCTION room_equipment_type(p_room integer, p_list integer) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT _type_text(t.type) || COALESCE(' (' || (SELECT name FROM standard_room s WHERE s.id = t.standard_room_id) || ')', '')
  FROM room_equipment_type t WHERE room_id = p_room AND equipment_list_type_id = p_list
$$;

-- RFP (room requirements) -------------------------------------------------------------
CREATE FUNCTION _set_rfp_type(p_room integer, p_type integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  UPDATE room SET rfp_type = p_type, rfp_standard_room = p_std, rfp_created = now(), rfp_created_by = session_user
  WHERE id = p_room;
  RETURN FOUND;
END $$;
CREATE FUNCTION create_unique_rfp(p_room integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  -- a room that followed a standard room keeps the values it showed as its own
  IF (SELECT rfp_type FROM room WHERE id = p_room) IN (2, 3) THEN
    INSERT INTO rfp_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
    SELECT p_room, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.numeric_data, s.logical_data, s.text_data, s.html_data
    FROM rfp_data_std_room s JOIN room r ON s.room = r.rfp_standard_room AND r.id = p_room
    WHERE NOT EXISTS (SELECT 1 FROM rfp_data_room d WHERE d.room = p_room AND (d.flag_no, d.group_no, d.group_element_no, d.field_no)
                                                        = (s.flag_no, s.group_no, s.group_element_no, s.field_no));
  END IF;
  RETURN _set_rfp_type(p_room, 1, NULL);
END $$;
CREATE FUNCTION create_inherited_rfp(p_room integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM rfp_data_room WHERE room = p_room;
  RETURN _set_rfp_type(p_room, 2, p_std);
END $$;
CREATE FUNCTION create_dependent_rfp(p_room integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM rfp_data_room WHERE room = p_room;
  RETURN _set_rfp_type(p_room, 3, p_std);
END $$;
CREATE FUNCTION create_copied_rfp(p_room integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM rfp_data_room WHERE room = p_room;
  INSERT INTO rfp_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data
  FROM rfp_data_std_room WHERE room = p_std;
  RETURN _set_rfp_type(p_room, 4, p_std);
END $$;
-- the room gets the same kind of requirements as p_from (and its data when unique)
CREATE FUNCTION create_rfp_same_as_room(p_room integer, p_from integer) RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE t integer; s integer;
BEGIN
  SELECT rfp_type, rfp_standard_room INTO t, s FROM room WHERE id = p_from;
  DELETE FROM rfp_data_room WHERE room = p_room;
  INSERT INTO rfp_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data
  FROM rfp_data_room WHERE room = p_from;
  RETURN _set_rfp_type(p_room, COALESCE(t, 0), s);
END $$;
CREATE FUNCTION delete_rfp(p_room integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM rfp_data_room WHERE room = p_room;
  UPDATE room SET rfp_type = 0, rfp_standard_room = NULL WHERE id = p_room;
  RETURN FOUND;
END $$;
-- copies the requirements of room p_from to room p_to; to a standard room (rfp_data_std_room) what p_from shows
CREATE FUNCTION copy_rfp(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  IF EXISTS (SELECT 1 FROM standard_room WHERE id = p_to) THEN
    DELETE FROM rfp_data_std_room WHERE room = p_to;
    INSERT INTO rfp_data_std_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
    SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM get_rfp2(p_from)
    WHERE table_name <> 'rfp_data_zone';
    RETURN true;
  END IF;
  RETURN create_rfp_same_as_room(p_to, p_from);
END $$;
-- copies one field; p_kind 'S' from a standard room to a standard room, 'U' from a room to a room
CREATE FUNCTION copy_rfp_field(p_from integer, p_to integer, p_kind text, p_flag text, p_group text, p_element text, p_field text)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  IF p_kind = 'S' THEN
    DELETE FROM rfp_data_std_room WHERE room = p_to AND flag_no = p_flag AND group_no = p_group AND group_element_no = p_element AND field_no = p_field;
    INSERT INTO rfp_data_std_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
    SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM rfp_data_std_room
    WHERE room = p_from AND flag_no = p_flag AND group_no = p_group AND group_element_no = p_element AND field_no = p_field;
  ELSE
    DELETE FROM rfp_data_room WHERE room = p_to AND flag_no = p_flag AND group_no = p_group AND group_element_no = p_element AND field_no = p_field;
    INSERT INTO rfp_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
    SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM get_rfp2(p_from)
    WHERE flag_no = p_flag AND group_no = p_group AND group_element_no = p_element AND field_no = p_field AND table_name <> 'rfp_data_zone';
  END IF;
  RETURN true;
END $$;
-- the requirements a room shows: its own rows, else (types 2 and 3) its standard room's rows;
-- for a standard room's id (rooms and standard rooms take ids from room_id_seq) its own rows;
-- before them the requirements of its zones (rfp_data_zone of the elements its zone type has in rfp_zone_view;
-- a room's zones as rooms_in_zone takes them, a standard room's in zone_std_room_map), which the sheet shows read-only
CREATE FUNCTION get_rfp2(p_room integer)
RETURNS TABLE (room integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text, table_name text, zone_type text, zone text)
LANGUAGE sql STABLE AS $$
  WITH z AS (
    SELECT p_room, z.flag_no, z.group_no, z.group_element_no, z.field_no, z.numeric_data, z.logical_data, z.text_data, z.html_data,
           'rfp_data_zone'::text, z.zone_type, z.zone
    FROM rfp_data_zone z JOIN rfp_zone_view v ON v.type = z.zone_type AND v.flag_no = z.flag_no AND v.group_no = z.group_no
                                               AND v.group_element_no = z.group_element_no
    WHERE EXISTS (SELECT 1 FROM zone_room_map m WHERE m.room = p_room AND m.zone_type = z.zone_type AND m.zone = z.zone)
       OR EXISTS (SELECT 1 FROM zone_std_room_map m WHERE m.zone_type = z.zone_type AND m.zone = z.zone
                  AND (m.room = p_room OR m.room = (SELECT r.rfp_standard_room FROM room r WHERE r.id = p_room AND r.rfp_type IN (2, 3)))))
  SELECT * FROM z
  UNION ALL
  SELECT d.*, NULL, NULL FROM (
  SELECT d.room, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.numeric_data, d.logical_data, d.text_data, d.html_data, 'rfp_data_room'
  FROM rfp_data_room d WHERE d.room = p_room
  UNION ALL
  SELECT p_room, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.numeric_data, s.logical_data, s.text_data, s.html_data, 'rfp_data_std_room'
  FROM room r JOIN rfp_data_std_room s ON s.room = r.rfp_standard_room
  WHERE r.id = p_room AND r.rfp_type IN (2, 3)
    AND NOT EXISTS (SELECT 1 FROM rfp_data_room d WHERE d.room = p_room AND d.flag_no = s.flag_no AND d.group_no = s.group_no
                    AND d.group_element_no = s.group_element_no AND d.field_no = s.field_no)
  UNION ALL
  SELECT s.room, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.numeric_data, s.logical_data, s.text_data, s.html_data, 'rfp_data_std_room'
  FROM rfp_data_std_room s WHERE s.room = p_room
  ) d WHERE NOT EXISTS (SELECT 1 FROM z WHERE z.flag_no = d.flag_no AND z.group_no = d.group_no AND z.group_element_no = d.group_element_no
                        AND z.field_no = d.field_no)
$$;
-- the values as they were on p_time's day (the client passes a date; its range starts the day before the first change),
-- from the room's log (newest entry up to the end of that day per field)
CREATE FUNCTION get_rfp2(p_room integer, p_time timestamp)
RETURNS TABLE (room integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text, table_name text)
LANGUAGE sql STABLE AS $$
  SELECT DISTINCT ON (l.flag_no, l.group_no, l.group_element_no, l.field_no)
         l.room, l.flag_no, l.group_no, l.group_element_no, l.field_no, l.numeric_data, l.logical_data, l.text_data, l.html_data, 'log_rfp_data_room'
  FROM log_rfp_data_room l WHERE l.room = p_room AND l.time < p_time + interval '1 day'
  ORDER BY l.flag_no, l.group_no, l.group_element_no, l.field_no, l.time DESC
$$;
CREATE FUNCTION get_rfp_room_log(p_room integer) RETURNS TABLE (username text, "time" timestamp) LANGUAGE sql STABLE AS $$
  SELECT username, time FROM log_rfp_data_room WHERE room = p_room
  UNION ALL
  SELECT l.username, l.time FROM log_rfp_data_std_room l JOIN room r ON r.rfp_standard_room = l.room
  WHERE r.id = p_room AND r.rfp_type IN (2, 3)
$$;

-- Surface treatment (finishes) -----------------------------------------------------------
CREATE FUNCTION _set_rst_type(p_room integer, p_type integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  UPDATE room SET room_surface_treatment_type = p_type, room_surface_treatment_standard_room = p_std,
                  room_surface_treatment_created = now(), room_surface_treatment_created_by = session_user
  WHERE id = p_room;
  RETURN FOUND;
END $$;
CREATE FUNCTION create_unique_room_surface_treatment(p_room integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  IF (SELECT room_surface_treatment_type FROM room WHERE id = p_room) IN (2, 3) THEN
    INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
    SELECT p_room, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.numeric_data, s.logical_data, s.text_data, s.html_data
    FROM room_surface_treatment_data_std_room s JOIN room r ON s.room = r.room_surface_treatment_standard_room AND r.id = p_room
    WHERE NOT EXISTS (SELECT 1 FROM room_surface_treatment_data_room d WHERE d.room = p_room AND (d.flag_no, d.group_no, d.group_element_no, d.field_no)
                                                        = (s.flag_no, s.group_no, s.group_element_no, s.field_no));
  END IF;
  RETURN _set_rst_type(p_room, 1, NULL);
END $$;
CREATE FUNCTION create_inherited_room_surface_treatment(p_room integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM room_surface_treatment_data_room WHERE room = p_room;
  RETURN _set_rst_type(p_room, 2, p_std);
END $$;
CREATE FUNCTION create_dependent_room_surface_treatment(p_room integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM room_surface_treatment_data_room WHERE room = p_room;
  RETURN _set_rst_type(p_room, 3, p_std);
END $$;
CREATE FUNCTION create_copied_room_surface_treatment(p_room integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM room_surface_treatment_data_room WHERE room = p_room;
  INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data
  FROM room_surface_treatment_data_std_room WHERE room = p_std;
  RETURN _set_rst_type(p_room, 4, p_std);
END $$;
CREATE FUNCTION delete_room_surface_treatment(p_room integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM room_surface_treatment_data_room WHERE room = p_room;
  UPDATE room SET room_surface_treatment_type = 0, room_surface_treatment_standard_room = NULL WHERE id = p_room;
  RETURN FOUND;
END $$;
-- to a standard room (room_surface_treatment_data_std_room) what p_from shows
CREATE FUNCTION copy_room_surface_treatment(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE t integer; s integer;
BEGIN
  IF EXISTS (SELECT 1 FROM standard_room WHERE id = p_to) THEN
    DELETE FROM room_surface_treatment_data_std_room WHERE room = p_to;
    INSERT INTO room_surface_treatment_data_std_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
    SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM get_room_surface_treatment(p_from);
    RETURN true;
  END IF;
  SELECT room_surface_treatment_type, room_surface_treatment_standard_room INTO t, s FROM room WHERE id = p_from;
  DELETE FROM room_surface_treatment_data_room WHERE room = p_to;
  INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data
  FROM room_surface_treatment_data_room WHERE room = p_from;
  RETURN _set_rst_type(p_to, COALESCE(t, 0), s);
END $$;
-- as get_rfp2: a room's rows (with its standard room's for types 2 and 3), or a standard room's own rows
CREATE FUNCTION get_room_surface_treatment(p_room integer)
RETURNS TABLE (room integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text, tablename text)
LANGUAGE sql STABLE AS $$
  SELECT d.room, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.numeric_data, d.logical_data, d.text_data, d.html_data, 'room_surface_treatment_data_room'
  FROM room_surface_treatment_data_room d WHERE d.room = p_room
  UNION ALL
  SELECT p_room, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.numeric_data, s.logical_data, s.text_data, s.html_data, 'room_surface_treatment_data_std_room'
  FROM room r JOIN room_surface_treatment_data_std_room s ON s.room = r.room_surface_treatment_standard_room
  WHERE r.id = p_room AND r.room_surface_treatment_type IN (2, 3)
    AND NOT EXISTS (SELECT 1 FROM room_surface_treatment_data_room d WHERE d.room = p_room AND d.flag_no = s.flag_no AND d.group_no = s.group_no
                    AND d.group_element_no = s.group_element_no AND d.field_no = s.field_no)
  UNION ALL
  SELECT s.room, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.numeric_data, s.logical_data, s.text_data, s.html_data, 'room_surface_treatment_data_std_room'
  FROM room_surface_treatment_data_std_room s WHERE s.room = p_room
$$;
CREATE FUNCTION get_room_surface_treatment(p_room integer, p_time timestamp)
RETURNS TABLE (room integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text, tablename text)
LANGUAGE sql STABLE AS $$
  SELECT DISTINCT ON (l.flag_no, l.group_no, l.group_element_no, l.field_no)
         l.room, l.flag_no, l.group_no, l.group_element_no, l.field_no, l.numeric_data, l.logical_data, l.text_data, l.html_data, 'log_room_surface_treatment_data_room'
  FROM log_room_surface_treatment_data_room l WHERE l.room = p_room AND l.time < p_time + interval '1 day'
  ORDER BY l.flag_no, l.group_no, l.group_element_no, l.field_no, l.time DESC
$$;
CREATE FUNCTION get_room_surface_treatment_room_log(p_room integer) RETURNS TABLE (username text, "time" timestamp) LANGUAGE sql STABLE AS $$
  SELECT username, time FROM log_room_surface_treatment_data_room WHERE room = p_room
  UNION ALL
  SELECT l.username, l.time FROM log_room_surface_treatment_data_std_room l JOIN room r ON r.room_surface_treatment_standard_room = l.room
  WHERE r.id = p_room AND r.room_surface_treatment_type IN (2, 3)
$$;

-- Equipment lists --------------------------------------------------------------------------
CREATE FUNCTION _set_equipment_type(p_room integer, p_list integer, p_type integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  UPDATE room_equipment_type SET type = p_type, standard_room_id = p_std
  WHERE room_id = p_room AND equipment_list_type_id = p_list;
  IF NOT FOUND THEN
    INSERT INTO room_equipment_type (room_id, equipment_list_type_id, type, standard_room_id, created, created_by)
    VALUES (p_room, p_list, p_type, p_std, now(), session_user);
  END IF;
  UPDATE room SET equipment_created = now(), equipment_created_by = session_user WHERE id = p_room;
  RETURN true;
END $$;
CREATE FUNCTION create_unique_equipment(p_room integer, p_list integer) RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE std integer; t integer;
BEGIN
  SELECT standard_room_id, type INTO std, t FROM room_equipment_type WHERE room_id = p_room AND equipment_list_type_id = p_list;
  IF t IN (2, 3) AND std IS NOT NULL THEN
    INSERT INTO article_room_quantity (room_id, article_id, quantity, comment, owner, priority, equipment_list_type_id)
    SELECT p_room, s.article_id, s.quantity, s.comment, s.owner, s.priority, p_list
    FROM article_std_room_quantity s WHERE s.room_id = std AND s.equipment_list_type_id = p_list
      AND NOT EXISTS (SELECT 1 FROM article_room_quantity q WHERE q.room_id = p_room AND q.equipment_list_type_id = p_list AND q.article_id = s.article_id);
  END IF;
  RETURN _set_equipment_type(p_room, p_list, 1, NULL);
END $$;
CREATE FUNCTION create_inherited_equipment(p_room integer, p_std integer, p_list integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM article_room_quantity WHERE room_id = p_room AND equipment_list_type_id = p_list;
  RETURN _set_equipment_type(p_room, p_list, 2, p_std);
END $$;
CREATE FUNCTION create_dependent_equipment(p_room integer, p_std integer, p_list integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM article_room_quantity WHERE room_id = p_room AND equipment_list_type_id = p_list;
  RETURN _set_equipment_type(p_room, p_list, 3, p_std);
END $$;
CREATE FUNCTION delete_equipment(p_room integer, p_list integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM article_room_quantity WHERE room_id = p_room AND equipment_list_type_id = p_list;
  DELETE FROM room_equipment_type WHERE room_id = p_room AND equipment_list_type_id = p_list;
  RETURN true;
END $$;
-- copies the equipment list p_list of room p_from into room p_to (replacing it); standard room to standard room
-- through article_std_room_quantity, a room to a standard room (its "copy equipment from room") the rows its list shows
CREATE FUNCTION copy_equipment(p_from integer, p_to integer, p_list integer) RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE t integer; s integer;
BEGIN
  IF EXISTS (SELECT 1 FROM standard_room WHERE id = p_to) THEN
    DELETE FROM article_std_room_quantity WHERE room_id = p_to AND equipment_list_type_id = p_list;
    INSERT INTO article_std_room_quantity (room_id, article_id, quantity, comment, owner, priority, equipment_list_type_id)
    SELECT p_to, article_id, quantity, comment, owner, priority, p_list FROM article_std_room_quantity WHERE room_id = p_from AND equipment_list_type_id = p_list
    UNION ALL
    SELECT p_to, article_id, gross_quantity, planned_comment, owner, planned_priority, p_list FROM purchase_occurrence('room', p_from, p_list, NULL)
    WHERE table_name <> 'article_sub_article' AND NOT EXISTS (SELECT 1 FROM standard_room WHERE id = p_from);
    RETURN true;
  END IF;
  SELECT type, standard_room_id INTO t, s FROM room_equipment_type WHERE room_id = p_from AND equipment_list_type_id = p_list;
  DELETE FROM article_room_quantity WHERE room_id = p_to AND equipment_list_type_id = p_list;
  INSERT INTO article_room_quantity (room_id, article_id, quantity, existing_quantity, comment, owner, priority, equipment_list_type_id)
  SELECT p_to, article_id, quantity, existing_quantity, comment, owner, priority, p_list
  FROM article_room_quantity WHERE room_id = p_from AND equipment_list_type_id = p_list;
  RETURN _set_equipment_type(p_to, p_list, COALESCE(t, 1), s);
END $$;
-- splits an occurrence row with quantity n into n rows of quantity 1
CREATE FUNCTION split_article_occurrences(p_quantity_id integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE q article_room_quantity%ROWTYPE; i integer;
BEGIN
  SELECT * INTO q FROM article_room_quantity WHERE quantity_id = p_quantity_id;
  IF NOT FOUND OR q.quantity IS NULL OR q.quantity <= 1 THEN RETURN 0; END IF;
  FOR i IN 2 .. q.quantity LOOP
    INSERT INTO article_room_quantity (room_id, article_id, quantity, existing_quantity, comment, owner, priority, equipment_list_type_id)
    VALUES (q.room_id, q.article_id, 1, 0, q.comment, q.owner, q.priority, q.equipment_list_type_id);
  END LOOP;
  UPDATE article_room_quantity SET quantity = 1 WHERE quantity_id = p_quantity_id;
  RETURN q.quantity - 1;
END $$;
-- a new occurrence with p_qty taken from the given one; returns the new quantity_id
CREATE FUNCTION copy_article_occurrence(p_qid integer, p_qty integer, p_exist_qty numeric) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  INSERT INTO article_room_quantity (room_id, article_id, quantity, existing_quantity, comment, owner, priority, equipment_list_type_id)
  SELECT room_id, article_id, p_qty, p_exist_qty, comment, owner, priority, equipment_list_type_id
  FROM article_room_quantity WHERE quantity_id = p_qid RETURNING quantity_id INTO n;
  UPDATE article_room_quantity SET quantity = GREATEST(quantity - p_qty, 0),
         existing_quantity = GREATEST(COALESCE(existing_quantity, 0) - COALESCE(p_exist_qty, 0), 0)
  WHERE quantity_id = p_qid;
  RETURN n;
END $$;

-- the purchase view of the equipment: one row per occurrence with what is tendered, agreed,
-- ordered and received. p_mode names what p_id is: 'room', 'room-with-moved', 'tender',
-- 'tender-group', 'agreement', 'order', 'article-only-room', 'all-only-room'; p_project limits
-- to a project, p_list to an equipment list type (the callers pass: mode, id, list, project).
-- occurrence_id is the occurrence in a tender (a row outside one has none; the agreement's and addition order's own rows their own);
-- order_count, consignation_count and received_quantity are pieces: the ordered quantity, the quantity in consignation and its received part;
-- order_id the order it is in (RoomEquipmentExcelExporter joins tender_order by it); planned_gross_price the
-- gross quantity at the article's price (the article export's purchase sums).
CREATE TYPE purchase_occurrence_row AS (id integer, quantity_id integer, occurrence_id integer, room_id integer, article_id integer, equipment_list_type_id integer,
               gross_quantity numeric, net_quantity numeric, existing_quantity numeric, planned_priority text, owner text,
               tender_id integer, tender_quantity numeric, tender_quantity_option numeric,
               agreement_id integer, agreement_quantity numeric, agreement_quantity_option numeric, offered_article_id integer,
               addition_order_quantity numeric, ordered_quantity numeric, order_count bigint, consignation_count bigint,
               individual_count bigint, received_quantity numeric, planned_net_price numeric, planned_quantity_net numeric,
               planned_room integer, was_planned_room integer, agreement_room integer, ordered_room integer, addition_order_room integer,
               table_name text, sub_article_parent_id integer, original_article_id integer, parent_occurrence_id integer,
               in_procurement boolean, has_existing boolean, planned_comment text, planned_no_subarticle integer,
               real_existing_quantity numeric, planned_quantity_gross numeric, was_planned_quantity numeric, order_id integer,
               planned_gross_price numeric);
CREATE FUNCTION purchase_occurrence(p_mode text, p_id integer, p_list integer, p_project integer)
RETURNS SETOF purchase_occurrence_row
LANGUAGE sql STABLE AS $$
  SELECT q.quantity_id, q.quantity_id, t.occurrence_id, q.room_id, q.article_id, q.equipment_list_type_id,
         q.quantity::numeric, (COALESCE(q.quantity, 0) - COALESCE(ee.qty, 0))::numeric, ee.qty,
         q.priority, q.owner,
         t.tender_id, t.quantity::numeric, t.quantity_option::numeric,
         ag.agreement_id, ag.quantity::numeric, ag.quantity_option::numeric, ag.offered_article_id,
         (SELECT sum(quantity) FROM addition_order_occurrence x WHERE x.occurrence_id = q.quantity_id)::numeric,
         (SELECT sum(quantity) FROM order_occurrence x WHERE x.occurrence_id = q.quantity_id)::numeric,
         COALESCE((SELECT sum(quantity) FROM order_occurrence x WHERE x.occurrence_id = q.quantity_id), 0)::bigint,
         COALESCE((SELECT sum(quantity) FROM consignation_equipment x WHERE x.occurrence_id = q.quantity_id), 0)::bigint,
         (SELECT count(*) FROM article_individual x WHERE x.occurrence_id = q.quantity_id),
         COALESCE((SELECT sum(quantity) FROM consignation_equipment x WHERE x.occurrence_id = q.quantity_id AND x.received IS NOT NULL), 0)::numeric,
         (COALESCE(q.quantity, 0) - COALESCE(ee.qty, 0)) * a.price,
         (COALESCE(q.quantity, 0) - COALESCE(ee.qty, 0))::numeric,
         q.room_id, q.moved_from_room, ag.room_id,
         (SELECT max(x.room_id) FROM order_occurrence x WHERE x.occurrence_id = q.quantity_id),
         (SELECT max(x.room_id) FROM addition_order_occurrence x WHERE x.occurrence_id = q.quantity_id),
         'article_room_quantity'::text, q.sub_article_parent_id, q.original_article_id, q.parent_occurrence_id,
         t.tender_id IS NOT NULL, COALESCE(ee.qty, 0) > 0, q.comment,
         (SELECT count(*) FROM article_sub_article s WHERE s.parent_id = q.article_id)::integer,
         ee.n, q.quantity::numeric,
         CASE WHEN q.moved_from_room IS NOT NULL THEN q.quantity::numeric END,
         (SELECT max(x.order_id) FROM order_occurrence x WHERE x.occurrence_id = q.quantity_id),
         COALESCE(q.quantity, 0) * a.price
  FROM article_room_quantity q
  JOIN room r ON r.id = q.room_id
  JOIN room_function_structure f ON f.id = r.level
  JOIN article a ON a.article_id = q.article_id
  LEFT JOIN tender_occurrence t ON t.occurrence_id = q.quantity_id
  LEFT JOIN agreement_occurrence ag ON ag.occurrence_id = q.quantity_id
  -- the existing quantity is the equipment registered on the row (real_existing_quantity), where there is any
  CROSS JOIN LATERAL (SELECT count(*)::numeric, CASE WHEN count(*) > 0 THEN count(*)::numeric ELSE q.existing_quantity END
                      FROM article_existing_equipment e WHERE e.quantity_id = q.quantity_id) ee(n, qty)
  WHERE (p_project IS NULL OR f.project_id = p_project)
    AND (p_list IS NULL OR q.equipment_list_type_id = p_list)
    AND (r.deleted IS NOT TRUE OR p_mode = 'room-with-moved')
    AND CASE p_mode
          WHEN 'room' THEN q.room_id = p_id
          WHEN 'room-with-moved' THEN q.room_id = p_id OR q.moved_from_room = p_id
          WHEN 'tender' THEN t.tender_id = p_id
          WHEN 'tender-group' THEN a.tender_id IN (SELECT level_id FROM article_tender_structure s WHERE s.level_id = p_id
                                                  OR EXISTS (SELECT 1 FROM articles_below_tender_group(p_id) b(aid integer) WHERE b.aid = a.article_id))
          WHEN 'agreement' THEN ag.agreement_id = p_id
          WHEN 'order' THEN EXISTS (SELECT 1 FROM order_occurrence o WHERE o.occurrence_id = q.quantity_id AND o.order_id = p_id)
          WHEN 'article-only-room' THEN q.article_id = p_id
          WHEN 'all-only-room' THEN true
          ELSE false END
  UNION ALL
  -- a room's standard or derived list (room_equipment_type 2, 3) is its standard room's rows
  SELECT s.quantity_id, s.quantity_id, NULL::integer, ret.room_id, s.article_id, s.equipment_list_type_id,
         s.quantity::numeric, s.quantity::numeric, NULL::numeric, s.priority, s.owner,
         NULL::integer, NULL::numeric, NULL::numeric, NULL::integer, NULL::numeric, NULL::numeric, NULL::integer,
         NULL::numeric, NULL::numeric, 0::bigint, 0::bigint, 0::bigint, 0::numeric,
         COALESCE(s.quantity, 0) * a.price, COALESCE(s.quantity, 0)::numeric,
         ret.room_id, NULL::integer, NULL::integer, NULL::integer, NULL::integer,
         'article_std_room_quantity'::text, NULL::integer, NULL::integer, NULL::integer,
         false, false, s.comment, (SELECT count(*) FROM article_sub_article x WHERE x.parent_id = s.article_id)::integer,
         NULL::numeric, s.quantity::numeric, NULL::numeric, NULL::integer, COALESCE(s.quantity, 0) * a.price
  FROM room_equipment_type ret
  JOIN article_std_room_quantity s ON s.room_id = ret.standard_room_id AND s.equipment_list_type_id = ret.equipment_list_type_id
  JOIN room r ON r.id = ret.room_id
  JOIN room_function_structure f ON f.id = r.level
  JOIN article a ON a.article_id = s.article_id
  WHERE ret.type IN (2, 3) AND p_mode IN ('room', 'room-with-moved') AND ret.room_id = p_id
    AND (p_project IS NULL OR f.project_id = p_project) AND (p_list IS NULL OR s.equipment_list_type_id = p_list)
  UNION ALL
  -- a room's sub-article rows ('room'; Room.GetArticleOccurrences leaves them out unless asked for): one per sub-article
  -- of a row's article, under the row's quantity_id; its quantity the sub-article's (times the row's where quantity_calculate)
  SELECT q.quantity_id, q.quantity_id, NULL::integer, q.room_id, x.sub_id, q.equipment_list_type_id,
         v.n, v.n, NULL::numeric, q.priority, q.owner,
         NULL::integer, NULL::numeric, NULL::numeric, NULL::integer, NULL::numeric, NULL::numeric, NULL::integer,
         NULL::numeric, NULL::numeric, 0::bigint, 0::bigint, 0::bigint, 0::numeric, v.n * a.price, v.n,
         q.room_id, NULL::integer, NULL::integer, NULL::integer, NULL::integer,
         'article_sub_article'::text, q.article_id, NULL::integer, NULL::integer,
         false, false, NULL::text, (SELECT count(*) FROM article_sub_article y WHERE y.parent_id = x.sub_id)::integer,
         NULL::numeric, v.n, NULL::numeric, NULL::integer, v.n * a.price
  FROM article_room_quantity q
  JOIN room r ON r.id = q.room_id
  JOIN room_function_structure f ON f.id = r.level
  JOIN article_sub_article x ON x.parent_id = q.article_id JOIN article a ON a.article_id = x.sub_id
  CROSS JOIN LATERAL (SELECT CASE WHEN x.quantity_calculate THEN x.quantity * q.quantity ELSE x.quantity END::numeric) v(n)
  WHERE p_mode = 'room' AND q.room_id = p_id AND r.deleted IS NOT TRUE
    AND (p_project IS NULL OR f.project_id = p_project) AND (p_list IS NULL OR q.equipment_list_type_id = p_list)
  UNION ALL
  -- an occurrence made in an agreement (AgreementOccurrence.Save: an occurrence_id of its own from
  -- purchase_occurrence_occurrence_id_seq, no room quantity row, not tendered)
  SELECT ag.occurrence_id, NULL, ag.occurrence_id, ag.room_id, oa.article_id, NULL,
         NULL, NULL, NULL, NULL, ag.owner,
         ag.tender_id, NULL, NULL,
         ag.agreement_id, ag.quantity::numeric, ag.quantity_option::numeric, ag.offered_article_id,
         (SELECT sum(quantity) FROM addition_order_occurrence x WHERE x.occurrence_id = ag.occurrence_id)::numeric,
         (SELECT sum(quantity) FROM order_occurrence x WHERE x.occurrence_id = ag.occurrence_id)::numeric,
         COALESCE((SELECT sum(quantity) FROM order_occurrence x WHERE x.occurrence_id = ag.occurrence_id), 0)::bigint,
         COALESCE((SELECT sum(quantity) FROM consignation_equipment x WHERE x.occurrence_id = ag.occurrence_id), 0)::bigint,
         (SELECT count(*) FROM article_individual x WHERE x.occurrence_id = ag.occurrence_id),
         COALESCE((SELECT sum(quantity) FROM consignation_equipment x WHERE x.occurrence_id = ag.occurrence_id AND x.received IS NOT NULL), 0)::numeric,
         NULL, NULL, NULL, NULL, ag.room_id,
         (SELECT max(x.room_id) FROM order_occurrence x WHERE x.occurrence_id = ag.occurrence_id),
         (SELECT max(x.room_id) FROM addition_order_occurrence x WHERE x.occurrence_id = ag.occurrence_id),
         'agreement_occurrence'::text, NULL, NULL, NULL, true, false, NULL, NULL, NULL, NULL, NULL,
         (SELECT max(x.order_id) FROM order_occurrence x WHERE x.occurrence_id = ag.occurrence_id), NULL
  FROM agreement_occurrence ag
  JOIN offered_article oa ON oa.offered_article_id = ag.offered_article_id
  JOIN room r ON r.id = ag.room_id
  JOIN room_function_structure f ON f.id = r.level
  WHERE NOT EXISTS (SELECT 1 FROM article_room_quantity q WHERE q.quantity_id = ag.occurrence_id)
    AND (p_project IS NULL OR f.project_id = p_project) AND p_list IS NULL
    AND (r.deleted IS NOT TRUE OR p_mode = 'room-with-moved')
    AND CASE p_mode
          WHEN 'room' THEN ag.room_id = p_id
          WHEN 'room-with-moved' THEN ag.room_id = p_id
          WHEN 'agreement' THEN ag.agreement_id = p_id
          WHEN 'order' THEN EXISTS (SELECT 1 FROM order_occurrence o WHERE o.occurrence_id = ag.occurrence_id AND o.order_id = p_id)
          WHEN 'article-only-room' THEN oa.article_id = p_id
          WHEN 'all-only-room' THEN true
          ELSE false END
  UNION ALL
  -- an occurrence made in an addition order (AdditionOrderOccurrence.Save: likewise its own occurrence_id,
  -- no room quantity row, not tendered; its quantity is the addition order's)
  SELECT x.occurrence_id, NULL, x.occurrence_id, x.room_id, oa.article_id, NULL,
         x.quantity, x.quantity, NULL, NULL, x.owner,
         x.tender_id, NULL, NULL, x.agreement_id, NULL, NULL, x.offered_article_id,
         x.quantity, NULL, COALESCE(x.quantity, 0)::bigint,
         COALESCE((SELECT sum(quantity) FROM consignation_equipment c WHERE c.occurrence_id = x.occurrence_id), 0)::bigint,
         (SELECT count(*) FROM article_individual i WHERE i.occurrence_id = x.occurrence_id),
         COALESCE((SELECT sum(quantity) FROM consignation_equipment c WHERE c.occurrence_id = x.occurrence_id AND c.received IS NOT NULL), 0)::numeric,
         NULL, NULL, NULL, NULL, NULL, NULL, x.room_id,
         'addition_order_occurrence'::text, NULL, NULL, NULL, true, false, NULL, NULL, NULL, NULL, NULL, x.order_id, NULL
  FROM addition_order_occurrence x
  JOIN offered_article oa ON oa.offered_article_id = x.offered_article_id
  JOIN room r ON r.id = x.room_id
  JOIN room_function_structure f ON f.id = r.level
  WHERE NOT EXISTS (SELECT 1 FROM article_room_quantity q WHERE q.quantity_id = x.occurrence_id)
    AND (p_project IS NULL OR f.project_id = p_project) AND p_list IS NULL
    AND (r.deleted IS NOT TRUE OR p_mode = 'room-with-moved')
    AND CASE p_mode
          WHEN 'room' THEN x.room_id = p_id
          WHEN 'room-with-moved' THEN x.room_id = p_id
          WHEN 'agreement' THEN x.agreement_id = p_id
          WHEN 'order' THEN x.order_id = p_id
          WHEN 'article-only-room' THEN oa.article_id = p_id
          WHEN 'all-only-room' THEN true
          ELSE false END
$$;
-- without a list type: mode, id, project
CREATE FUNCTION purchase_occurrence(p_mode text, p_id integer, p_project integer)
RETURNS SETOF purchase_occurrence_row
LANGUAGE sql STABLE AS $$ SELECT * FROM purchase_occurrence(p_mode, p_id, NULL::integer, p_project) $$;
-- the article export's purchase sums (ArticleAttributeBuilder's join): mode, a restriction flag where the id goes
-- ('all-only-room' reads no id), project
CREATE FUNCTION purchase_occurrence(p_mode text, p_restriction boolean, p_project integer)
RETURNS SETOF purchase_occurrence_row
LANGUAGE sql STABLE AS $$ SELECT * FROM purchase_occurrence(p_mode, NULL::integer, NULL::integer, p_project) $$;
-- the equipment rows of rooms and standard rooms (their ids both from room_id_seq). p_mode: 'room' /
-- 'room-no-subarticle' (room or standard room p_id, with / without sub-articles; a room's through
-- purchase_occurrence), 'article-only-room' / 'article-only-stdroom' / 'article' (both: article p_id), 'all-only-stdroom';
-- p_list limits to an equipment list type (NULL: all)
CREATE FUNCTION article_occurence(p_mode text, p_id integer, p_list integer)
RETURNS TABLE (quantity_id integer, room_id integer, article_id integer, quantity numeric, existing_quantity numeric,
               equipment_list_type_id integer, owner text, priority text, comment text, project_id integer,
               room_func_no text, name text, standard boolean, gross numeric, article_name text,
               net numeric, gross_price numeric, net_price numeric, no_subarticle integer, to_tender boolean, responsibility text,
               real_existing_quantity numeric, sub_article_parent_id integer, article_func_no text, table_name text, status text)
LANGUAGE sql STABLE AS $$
  SELECT p.quantity_id, p.room_id, p.article_id, p.gross_quantity, p.existing_quantity, p.equipment_list_type_id, p.owner, p.planned_priority,
         p.planned_comment, f.project_id, r.room_func_no, r.name, p.table_name = 'article_std_room_quantity', p.gross_quantity, a.name,
         p.net_quantity, p.gross_quantity * a.price, p.planned_net_price, p.planned_no_subarticle, p.in_procurement, a.responsibility,
         p.real_existing_quantity, p.sub_article_parent_id, a.article_func_no, p.table_name, NULL::text
  FROM purchase_occurrence(CASE WHEN p_mode IN ('article-only-room', 'article') THEN 'article-only-room' ELSE 'room' END, p_id, p_list, NULL) p
  JOIN room r ON r.id = p.room_id JOIN room_function_structure f ON f.id = r.level JOIN article a ON a.article_id = p.article_id
  WHERE p_mode IN ('room', 'room-no-subarticle', 'article-only-room', 'article') AND (p_mode <> 'room-no-subarticle' OR p.sub_article_parent_id IS NULL)
  UNION ALL
  SELECT q.quantity_id, q.room_id, q.article_id, q.quantity::numeric, NULL, q.equipment_list_type_id, q.owner, q.priority,
         q.comment, s.project_id, s.room_func_no, s.name, true, q.quantity::numeric, a.name,
         q.quantity::numeric, q.quantity * a.price, q.quantity * a.price,
         (SELECT count(*) FROM article_sub_article x WHERE x.parent_id = q.article_id)::integer, false, a.responsibility,
         NULL, NULL, a.article_func_no, 'article_std_room_quantity', NULL
  FROM article_std_room_quantity q JOIN standard_room s ON s.id = q.room_id JOIN article a ON a.article_id = q.article_id
  WHERE (p_list IS NULL OR q.equipment_list_type_id = p_list)
    AND CASE WHEN p_mode IN ('room', 'room-no-subarticle') THEN q.room_id = p_id
             WHEN p_mode IN ('article-only-stdroom', 'article') THEN q.article_id = p_id ELSE p_mode = 'all-only-stdroom' END
  UNION ALL
  -- a standard room's sub-article rows (not in 'room-no-subarticle'): one per sub-article of a row's article, under the
  -- row's quantity_id; its quantity the sub-article's (times the row's where quantity_calculate), its status the parent's number
  SELECT q.quantity_id, q.room_id, x.sub_id, v.n, NULL, q.equipment_list_type_id, q.owner, q.priority,
         NULL, s.project_id, s.room_func_no, s.name, true, v.n, a.name, v.n, v.n * a.price, v.n * a.price,
         (SELECT count(*) FROM article_sub_article y WHERE y.parent_id = x.sub_id)::integer, false, a.responsibility,
         NULL, q.article_id, a.article_func_no, 'article_sub_article', p.article_func_no
  FROM article_std_room_quantity q JOIN standard_room s ON s.id = q.room_id JOIN article p ON p.article_id = q.article_id
  JOIN article_sub_article x ON x.parent_id = q.article_id JOIN article a ON a.article_id = x.sub_id
  CROSS JOIN LATERAL (SELECT CASE WHEN x.quantity_calculate THEN x.quantity * q.quantity ELSE x.quantity END::numeric) v(n)
  WHERE (p_list IS NULL OR q.equipment_list_type_id = p_list)
    AND CASE WHEN p_mode = 'room' THEN q.room_id = p_id
             WHEN p_mode IN ('article-only-stdroom', 'article') THEN x.sub_id = p_id ELSE p_mode = 'all-only-stdroom' END
$$;
CREATE FUNCTION article_occurence(p_mode text, p_id integer)
RETURNS TABLE (quantity_id integer, room_id integer, article_id integer, quantity numeric, existing_quantity numeric,
               equipment_list_type_id integer, owner text, priority text, comment text, project_id integer,
               room_func_no text, name text, standard boolean, gross numeric, article_name text,
               net numeric, gross_price numeric, net_price numeric, no_subarticle integer, to_tender boolean, responsibility text,
               real_existing_quantity numeric, sub_article_parent_id integer, article_func_no text, table_name text, status text)
LANGUAGE sql STABLE AS $$ SELECT * FROM article_occurence(p_mode, p_id, NULL::integer) $$;
-- every room occurrence in the purchase view, with the tender it is in as article_tender_id
CREATE VIEW purchase_occurrence AS
  SELECT p.*, p.tender_id AS article_tender_id FROM purchase_occurrence('all-only-room', NULL::integer, NULL) p;

-- equipment of tender p_tender's articles not yet put in a tender
CREATE FUNCTION get_occurrences_to_purchase(p_tender integer)
RETURNS TABLE (quantity_id integer, room_id integer, article_id integer, quantity numeric, quantity_option numeric, owner text)
LANGUAGE sql STABLE AS $$
  SELECT q.quantity_id, q.room_id, q.article_id, (COALESCE(q.quantity, 0) - COALESCE(q.existing_quantity, 0))::numeric, 0::numeric, q.owner
  FROM article_room_quantity q JOIN article a USING (article_id) JOIN room r ON r.id = q.room_id
  JOIN room_function_structure f ON f.id = r.level JOIN tender t ON t.tender_id = p_tender AND t.project_id = f.project_id
  WHERE r.deleted IS NOT TRUE
    AND a.tender_id IN (SELECT level_id FROM article_tender_structure WHERE level_id = t.tender_structure_id
                        UNION SELECT level_id FROM article_tender_structure WHERE tendergroup_id(level_id, type, parent) = t.tender_structure_id)
    AND NOT EXISTS (SELECT 1 FROM tender_occurrence o WHERE o.occurrence_id = q.quantity_id)
$$;
-- puts an occurrence (p_qid, room p_room, article p_article) into tender p_tender (the arguments in
-- TenderOccurrenceForPurchaseAccumulated.SaveForPurchase's order)
CREATE FUNCTION move_to_tender(p_qid integer, p_room integer, p_article integer, p_quantity numeric,
                               p_quantity_option numeric, p_tender integer, p_owner text) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tender_occurrence WHERE occurrence_id = p_qid;
  INSERT INTO tender_occurrence (occurrence_id, tender_id, room_id, quantity, quantity_option, owner)
  VALUES (p_qid, p_tender, p_room, p_quantity, p_quantity_option, p_owner);
  INSERT INTO tender_article (tender_id, article_id, name, price)
  SELECT p_tender, p_article, a.name, a.price FROM article a
  WHERE a.article_id = p_article AND NOT EXISTS (SELECT 1 FROM tender_article WHERE tender_id = p_tender AND article_id = p_article);
  RETURN true;
END $$;
CREATE FUNCTION remove_individuals_for_occurrence(p_occurrence integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  DELETE FROM article_individual WHERE occurrence_id = p_occurrence;
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN n;
END $$;
CREATE FUNCTION _create_individuals(p_oa integer, p_tender integer, p_where text, p_ids integer[]) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r record; i integer; n integer := 0;
BEGIN
  FOR r IN EXECUTE format('SELECT occurrence_id, quantity, owner FROM %s WHERE offered_article_id = $1 AND tender_id = $2 AND %s', split_part(p_where, '|', 1), split_part(p_where, '|', 2))
           USING p_oa, p_tender, p_ids LOOP
    FOR i IN 1 .. COALESCE(r.quantity, 0)::integer - (SELECT count(*) FROM article_individual WHERE occurrence_id = r.occurrence_id)::integer LOOP
      INSERT INTO article_individual (occurrence_id, tender_id, owner, no) VALUES (r.occurrence_id, p_tender, r.owner, i);
      n := n + 1;
    END LOOP;
  END LOOP;
  RETURN n;
END $$;
CREATE FUNCTION create_agreement_individuals(p_oa integer, p_agreement integer, p_tender integer) RETURNS integer LANGUAGE sql AS $$
  SELECT _create_individuals(p_oa, p_tender, 'agreement_occurrence|agreement_id = ($3)[1]', ARRAY[p_agreement])
$$;
CREATE FUNCTION create_order_individuals(p_oa integer, p_order integer, p_agreement integer, p_tender integer) RETURNS integer LANGUAGE sql AS $$
  -- an order occurrence's offered article is its agreement occurrence's (OrderOccurrenceAccumulatedToInclude.Save copies the rest)
  SELECT _create_individuals(p_oa, p_tender, '(SELECT o.occurrence_id, o.quantity, o.owner, o.order_id, o.agreement_id, o.tender_id, a.offered_article_id FROM order_occurrence o JOIN agreement_occurrence a USING (occurrence_id, agreement_id)) x|order_id = ($3)[1] AND agreement_id = ($3)[2]', ARRAY[p_order, p_agreement])
$$;
CREATE FUNCTION create_addition_order_individuals(p_oa integer, p_order integer, p_agreement integer, p_tender integer) RETURNS integer LANGUAGE sql AS $$
  SELECT _create_individuals(p_oa, p_tender, 'addition_order_occurrence|order_id = ($3)[1] AND agreement_id = ($3)[2]', ARRAY[p_order, p_agreement])
$$;
CREATE FUNCTION update_order_status(p_type text, p_status text, p_tender integer, p_agreement integer, p_order integer)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM consignation_order_status_value WHERE type = p_type AND tender_id = p_tender AND agreement_id = p_agreement AND order_id = p_order;
  INSERT INTO consignation_order_status_value (type, status, tender_id, agreement_id, order_id, changed, changed_by)
  VALUES (p_type, p_status, p_tender, p_agreement, p_order, now(), session_user);
  RETURN true;
END $$;

-- Offers and evaluation -----------------------------------------------------------------------
CREATE FUNCTION value_to_base_currency(p_value numeric, p_currency text) RETURNS numeric LANGUAGE sql STABLE AS $$
  SELECT p_value * COALESCE((SELECT rate FROM currency WHERE name = p_currency), 1)
$$;
CREATE FUNCTION offered_article_price_correction(p_oa integer) RETURNS numeric LANGUAGE sql STABLE AS $$
  SELECT COALESCE(sum(value_to_base_currency(value, currency)), 0) FROM price_correction WHERE offered_article_id = p_oa
$$;
-- weighted sum of the evaluation matrix for an offered article
CREATE FUNCTION evaluation_sum(p_oa integer) RETURNS numeric LANGUAGE sql STABLE AS $$
  SELECT sum(e.value * COALESCE(c.weight, 1))
  FROM evaluation_matrix e JOIN offered_article oa ON oa.offered_article_id = e.offered_article
  LEFT JOIN tender_article_evaluation_matrix_criteria c ON c.tender_id = e.tender_id AND c.article_id = e.article_id AND c.criteria = e.criteria
  WHERE e.offered_article = p_oa
$$;
-- the lifetime costs discounted with the project's interest rate (preference 'interest_rate', percent); the client
-- adds the corrected price (OfferedArticle.LifetimeCostPrice)
CREATE FUNCTION present_value(p_oa integer) RETURNS numeric LANGUAGE sql STABLE AS $$
  SELECT COALESCE((SELECT sum(l.price / power(1 + COALESCE(NULLIF(get_preference('interest_rate'), '')::numeric, 0) / 100, l.year))
                     FROM article_lifetime_cost l WHERE l.offered_article_id = p_oa), 0)
  FROM offered_article oa WHERE oa.offered_article_id = p_oa
$$;
-- one lifetime cost row per category and year
CREATE FUNCTION generate_lifetimecost(p_oa integer, p_years integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  INSERT INTO article_lifetime_cost (offered_article_id, type, year, price)
  SELECT p_oa, c.name, y, 0 FROM lifetimecost_category c, generate_series(1, p_years) y
  WHERE NOT EXISTS (SELECT 1 FROM article_lifetime_cost l WHERE l.offered_article_id = p_oa AND l.type = c.name AND l.year = y);
  DELETE FROM article_lifetime_cost WHERE offered_article_id = p_oa AND year > p_years;
  GET DIAGNOSTICS n = ROW_COUNT;
  RETURN n;
END $$;
-- copies the criteria of tender article (p_from_article, p_from_tender) to (p_to_article, p_to_tender)
CREATE FUNCTION copy_evaluation_matrix(p_from_article integer, p_from_tender integer, p_to_article integer, p_to_tender integer)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tender_article_evaluation_matrix_criteria WHERE article_id = p_to_article AND tender_id = p_to_tender;
  INSERT INTO tender_article_evaluation_matrix_criteria (article_id, tender_id, criteria, weight)
  SELECT p_to_article, p_to_tender, criteria, weight FROM tender_article_evaluation_matrix_criteria
  WHERE article_id = p_from_article AND tender_id = p_from_tender;
  RETURN true;
END $$;
-- the standard criteria (tender_id and article_id NULL) for a tender article
CREATE FUNCTION copy_standard_evaluation_matrix(p_article integer, p_tender integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tender_article_evaluation_matrix_criteria WHERE article_id = p_article AND tender_id = p_tender;
  INSERT INTO tender_article_evaluation_matrix_criteria (article_id, tender_id, criteria, weight)
  SELECT p_article, p_tender, criteria, weight FROM tender_article_evaluation_matrix_criteria WHERE article_id IS NULL AND tender_id IS NULL;
  RETURN true;
END $$;

-- Articles --------------------------------------------------------------------------------------
CREATE FUNCTION get_original_article_id(p_quantity_id integer) RETURNS integer LANGUAGE sql STABLE AS $$
  SELECT article_id FROM article_room_quantity WHERE quantity_id = p_quantity_id
$$;
-- a copy of the article with its data and sub-articles; returns the new article_id
CREATE FUNCTION copy_article(p_article integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer; r article%ROWTYPE;
BEGIN
  SELECT * INTO r FROM article WHERE article_id = p_article;
  IF NOT FOUND THEN RETURN NULL; END IF;
  r.article_id := nextval('article_article_id_seq');
  r.name := r.name || ' (copy)'; r.article_func_no := NULL; r.no := NULL; r.child_number := NULL;
  INSERT INTO article SELECT r.*;
  n := r.article_id;
  PERFORM copy_article_spec(p_article, n);
  PERFORM copy_subarticle(p_article, n);
  RETURN n;
END $$;
CREATE FUNCTION copy_article_spec(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM article_data WHERE article_id = p_to;
  INSERT INTO article_data (article_id, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM article_data WHERE article_id = p_from;
  RETURN true;
END $$;
CREATE FUNCTION copy_subarticle(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM article_sub_article WHERE parent_id = p_to;
  INSERT INTO article_sub_article (parent_id, sub_id, quantity, quantity_calculate, article_permission)
  SELECT p_to, sub_id, quantity, quantity_calculate, article_permission FROM article_sub_article WHERE parent_id = p_from;
  RETURN true;
END $$;
-- moves all use of article p_from to article p_to and deletes p_from
CREATE FUNCTION combine_article(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  IF p_from = p_to THEN RETURN false; END IF;
  UPDATE article_room_quantity SET article_id = p_to WHERE article_id = p_from;
  UPDATE article_std_room_quantity SET article_id = p_to WHERE article_id = p_from;
  UPDATE article_sub_article SET sub_id = p_to WHERE sub_id = p_from;
  UPDATE article_existing_equipment SET article_id = p_to WHERE article_id = p_from;
  DELETE FROM article_data WHERE article_id = p_from;
  DELETE FROM article_sub_article WHERE parent_id = p_from;
  DELETE FROM article WHERE article_id = p_from;
  RETURN true;
END $$;
-- removes the data an instance article keeps over its parent for one field
CREATE FUNCTION delete_overwritten_article_data(p_article integer, p_flag text, p_group text, p_element text, p_field text)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM article_data WHERE article_id = p_article AND flag_no = p_flag AND group_no = p_group
                             AND group_element_no = p_element AND field_no = p_field;
  RETURN FOUND;
END $$;
CREATE FUNCTION get_existing_article_data(p_id integer)
RETURNS TABLE (existing_article_id integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text, tablename text) LANGUAGE sql STABLE AS $$
  SELECT existing_article_id, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data, 'existing_article_data'
  FROM existing_article_data WHERE existing_article_id = p_id
  UNION ALL
  SELECT p_id, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.numeric_data, d.logical_data, d.text_data, d.html_data, 'article_data'
  FROM article_existing_equipment e JOIN article_data d ON d.article_id = e.article_id
  WHERE e.id = p_id AND NOT EXISTS (SELECT 1 FROM existing_article_data x WHERE x.existing_article_id = p_id
        AND (x.flag_no, x.group_no, x.group_element_no, x.field_no) = (d.flag_no, d.group_no, d.group_element_no, d.field_no))
$$;
-- the offered article's own data over the article's data
CREATE FUNCTION get_offered_article_data2(p_oa integer)
RETURNS TABLE (offered_article_id integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text, tablename text) LANGUAGE sql STABLE AS $$
  SELECT d.offered_article_id, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.numeric_data, d.logical_data, d.text_data, d.html_data, 'offered_article_data'
  FROM offered_article_data d WHERE d.offered_article_id = p_oa
  UNION ALL
  SELECT p_oa, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.numeric_data, d.logical_data, d.text_data, d.html_data, 'article_data'
  FROM offered_article oa JOIN article_data d ON d.article_id = oa.article_id
  WHERE oa.offered_article_id = p_oa AND NOT EXISTS (SELECT 1 FROM offered_article_data x WHERE x.offered_article_id = p_oa
        AND (x.flag_no, x.group_no, x.group_element_no, x.field_no) = (d.flag_no, d.group_no, d.group_element_no, d.field_no))
$$;
-- only the fields the supplier fills in
CREATE FUNCTION get_offered_article_data(p_oa integer)
RETURNS TABLE (offered_article_id integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text, tablename text) LANGUAGE sql STABLE AS $$
  SELECT * FROM get_offered_article_data2(p_oa) g
  WHERE EXISTS (SELECT 1 FROM offered_article_limited l WHERE l.flag_no = g.flag_no AND l.group_no = g.group_no
                AND l.group_element_no = g.group_element_no AND l.field_no = g.field_no)
$$;
CREATE FUNCTION get_tender_article_data(p_article integer, p_tender integer)
RETURNS TABLE (article_id integer, tender_id integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text) LANGUAGE sql STABLE AS $$
  SELECT p_article, p_tender, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.numeric_data, d.logical_data, d.text_data, d.html_data
  FROM article_data d WHERE d.article_id = p_article
$$;

-- Rooms and levels --------------------------------------------------------------------------------
-- marks the room expired (the programs never delete rooms); p_reason goes in the room log
CREATE FUNCTION delete_room(p_room integer, p_reason text) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  UPDATE room SET deleted = true WHERE id = p_room AND deleted IS NOT TRUE;
  IF NOT FOUND THEN RETURN false; END IF;
  INSERT INTO log_room (room, time, username, action, note) VALUES (p_room, now(), session_user, 'deleted', p_reason);
  RETURN true;
END $$;
-- a copy of room p_room in level p_level; with p_mark the original is marked expired with p_text
CREATE FUNCTION copy_room(p_room integer, p_level integer, p_mark boolean, p_text text) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE r room%ROWTYPE; n integer; l record;
BEGIN
  SELECT * INTO r FROM room WHERE id = p_room;
  IF NOT FOUND THEN RETURN NULL; END IF;
  r.id := nextval('room_id_seq'); r.level := COALESCE(p_level, r.level); r.created := now(); r.created_by := session_user; r.deleted := false;
  r.room_func_no := NULL; r.no := NULL;
  INSERT INTO room SELECT r.*;
  n := r.id;
  -- its areas (whose sum is its programmed_sqm), description fields, measurements and zones go with it
  UPDATE room_sqm c SET sqm = o.sqm FROM room_sqm o WHERE c.room = n AND o.room = p_room AND o.name = c.name;
  INSERT INTO room_description (name, room, value) SELECT name, n, value FROM room_description WHERE room = p_room;
  INSERT INTO room_measurement (room_id, type, value) SELECT n, type, value FROM room_measurement WHERE room_id = p_room;
  INSERT INTO zone_room_map (room, zone, zone_type) SELECT n, zone, zone_type FROM zone_room_map WHERE room = p_room;
  INSERT INTO rfp_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT n, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM rfp_data_room WHERE room = p_room;
  INSERT INTO room_surface_treatment_data_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT n, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM room_surface_treatment_data_room WHERE room = p_room;
  FOR l IN SELECT equipment_list_type_id FROM room_equipment_type WHERE room_id = p_room LOOP
    PERFORM copy_equipment(p_room, n, l.equipment_list_type_id);
  END LOOP;
  IF p_mark THEN PERFORM delete_room(p_room, p_text); END IF;
  RETURN n;
END $$;
-- a copy of standard room p_std (TemplateSelectorWindow.CopyTemplate); its id from room_id_seq, as StandardRoom.Save takes one
CREATE FUNCTION copy_standard_room(p_std integer) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer;
BEGIN
  INSERT INTO standard_room (id, name, description, room_func_no, room_note, programmed_sqm, template_type, equipment_list_type_id, project_id)
  SELECT nextval('room_id_seq'), name || ' (copy)', description, NULL, room_note, programmed_sqm, template_type, equipment_list_type_id, project_id
  FROM standard_room WHERE id = p_std RETURNING id INTO n;
  INSERT INTO rfp_data_std_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT n, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM rfp_data_std_room WHERE room = p_std;
  INSERT INTO room_surface_treatment_data_std_room (room, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT n, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM room_surface_treatment_data_std_room WHERE room = p_std;
  INSERT INTO article_std_room_quantity (room_id, article_id, quantity, comment, owner, priority, equipment_list_type_id)
  SELECT n, article_id, quantity, comment, owner, priority, equipment_list_type_id FROM article_std_room_quantity WHERE room_id = p_std;
  RETURN n;
END $$;
-- copies level p_level (with its sub-levels, not the rooms) under p_parent in project p_project, numbered p_no
-- (the number RoomLevelTreeWindow.CopyOrMoveLevel asked for; the sub-levels keep theirs)
CREATE FUNCTION copy_room_level(p_level integer, p_parent integer, p_project integer, p_no text) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE n integer; c record;
BEGIN
  INSERT INTO room_function_structure (parent, project_id, no, name, color, gross_net_factor)
  SELECT p_parent, p_project, COALESCE(p_no::integer, no), name, color, gross_net_factor FROM room_function_structure WHERE id = p_level
  RETURNING id INTO n;
  FOR c IN SELECT id FROM room_function_structure WHERE parent = p_level ORDER BY no LOOP
    PERFORM copy_room_level(c.id, n, p_project, NULL);
  END LOOP;
  RETURN n;
END $$;
CREATE FUNCTION delete_room_level(p_level integer) RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE c integer;
BEGIN
  FOR c IN SELECT id FROM room_function_structure WHERE parent = p_level LOOP
    PERFORM delete_room_level(c);
  END LOOP;
  UPDATE room SET deleted = true WHERE level = p_level;
  DELETE FROM room_function_structure WHERE id = p_level;
  RETURN FOUND;
END $$;
-- the rooms in zone p_zone of zone type p_zone_type: mapped directly, or through the standard
-- room their requirements follow (rfp_type 2 or 3)
CREATE FUNCTION rooms_in_zone(p_zone_type text, p_zone text, p_project integer DEFAULT NULL) RETURNS SETOF integer LANGUAGE sql STABLE AS $$
  SELECT r.id FROM room r JOIN room_function_structure f ON f.id = r.level
  WHERE (p_project IS NULL OR f.project_id = p_project) AND r.deleted IS NOT TRUE
    AND (EXISTS (SELECT 1 FROM zone_room_map m WHERE m.room = r.id AND m.zone_type = p_zone_type AND m.zone = p_zone)
         OR (r.rfp_type IN (2, 3) AND EXISTS (SELECT 1 FROM zone_std_room_map m WHERE m.room = r.rfp_standard_room
                                             AND m.zone_type = p_zone_type AND m.zone = p_zone)))
$$;
-- each zone of zone type p_zone_type with its rooms' sums in project p_project (a level's gross/net factor 0 is none, as in Room.ProgrammedGrossSqm)
CREATE FUNCTION zone_type_sums(p_zone_type text, p_project integer)
RETURNS TABLE (zone text, sum_aqtual numeric, sum_programmed numeric, sum_programmed_gross numeric, no_rooms integer, no_std_rooms integer)
LANGUAGE sql STABLE AS $$
  SELECT z.name,
         COALESCE(sum(r.actual_sqm), 0), COALESCE(sum(r.programmed_sqm), 0),
         COALESCE(sum(r.programmed_sqm * COALESCE(NULLIF(f.gross_net_factor, 0), 1)), 0),
         count(r.id)::integer,
         (SELECT count(*) FROM zone_std_room_map m WHERE m.zone_type = p_zone_type AND m.zone = z.name)::integer
  FROM zone z
  LEFT JOIN room r ON r.id IN (SELECT rooms_in_zone(p_zone_type, z.name, p_project))
  LEFT JOIN room_function_structure f ON f.id = r.level
  WHERE z.zone_type = p_zone_type
  GROUP BY z.name
$$;

-- Integrity rules between requirements and equipment -----------------------------------------
-- a rule compares a requirement field (rfp_*) with the sum of an article field (article_*) over
-- the room's equipment; count_down: each article counts down the required number; a yes/no requirement's yes requires 1.
CREATE FUNCTION _rule_check(p_rule integer, p_room integer)
RETURNS TABLE (room_id integer, rule_id integer, required numeric, present numeric, ok boolean) LANGUAGE sql STABLE AS $$
  SELECT p_room, c.id, COALESCE(rq.numeric_data, CASE WHEN rq.logical_data THEN 1 END),
         COALESCE((SELECT sum(q.quantity * COALESCE(ad.numeric_data, CASE WHEN ad.logical_data THEN 1 ELSE 0 END))
                   FROM article_room_quantity q JOIN article_data ad ON ad.article_id = q.article_id
                   WHERE q.room_id = p_room AND ad.flag_no = c.article_flag_no AND ad.group_no = c.article_group_no
                     AND ad.group_element_no = c.article_group_element_no AND ad.field_no = c.article_field_no), 0),
         NULL::boolean
  FROM rfp_article_constraint c
  LEFT JOIN get_rfp2(p_room) rq ON rq.flag_no = c.rfp_flag_no AND rq.group_no = c.rfp_group_no
       AND rq.group_element_no = c.rfp_group_element_no AND rq.field_no = c.rfp_field_no
  WHERE c.id = p_rule
$$;
CREATE FUNCTION _rule_ok(p_operator text, p_required numeric, p_present numeric) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE COALESCE(p_operator, '>=')
           WHEN '=' THEN COALESCE(p_required, 0) = p_present
           WHEN '<=' THEN p_present <= COALESCE(p_required, 0)
           WHEN '<' THEN p_present < COALESCE(p_required, 0)
           WHEN '>' THEN p_present > COALESCE(p_required, 0)
           ELSE p_present >= COALESCE(p_required, 0) END
$$;
-- rooms below level p_level that break rule p_rule (p_reverse: the rule reversed, required against present: overprogrammed)
CREATE FUNCTION check_rule_in_level(p_level integer, p_rule integer, p_reverse boolean)
RETURNS TABLE (room_id integer, rule_id integer, required numeric, present numeric) LANGUAGE sql STABLE AS $$
  SELECT x.room_id, x.rule_id, x.required, x.present
  FROM get_room_below_level(p_level) r(id integer) JOIN room d ON d.id = r.id AND d.deleted IS NOT TRUE, LATERAL _rule_check(p_rule, r.id) x, rfp_article_constraint c
  WHERE c.id = p_rule AND NOT CASE WHEN p_reverse THEN _rule_ok(c.operator, x.present, COALESCE(x.required, 0)) ELSE _rule_ok(c.operator, x.required, x.present) END
$$;
-- every rule checked for room p_room, one row per rule and article of the rule's field
CREATE FUNCTION check_rules_in_room2(p_room integer)
RETURNS TABLE (rule_id integer, article_id integer, required numeric, present numeric, ok boolean, severity integer) LANGUAGE sql STABLE AS $$
  SELECT c.id, q.article_id, x.required, x.present, _rule_ok(c.operator, x.required, x.present), c.severity
  FROM rfp_article_constraint c, LATERAL _rule_check(c.id, p_room) x
  LEFT JOIN LATERAL (SELECT DISTINCT q.article_id FROM article_room_quantity q JOIN article_data ad USING (article_id)
                     WHERE q.room_id = p_room AND ad.flag_no = c.article_flag_no AND ad.group_no = c.article_group_no
                       AND ad.group_element_no = c.article_group_element_no AND ad.field_no = c.article_field_no) q ON true
$$;

-- Flat temporary tables for the Excel export ------------------------------------------------------
-- creates temp table p_table with key column id and one column per field of p_field_table
-- (joined as "field" with p_join, e.g. to keep only instance fields), named
-- p_prefix||flag_no||group_no||group_element_no||field_no as DynExcelSearchAttribute names them.
-- p_keys: 1 adds from_table_name (rows of several data tables), 2 adds id2 (offered article),
-- 3 adds id2 and id3 (room, article, occurrence).
-- p_table is the name the callers write unquoted in their SQL, so it is used in lower case.
CREATE FUNCTION create_flat_temp_table(p_table text, p_field_table text, p_prefix text, p_keys integer DEFAULT 0, p_join text DEFAULT '')
RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE cols text;
BEGIN
  p_table := lower(p_table);
  EXECUTE format('SELECT string_agg(quote_ident(lower(%L || field.flag_no || field.group_no || field.group_element_no || field.field_no)) || '' '' ||
                   CASE field.type WHEN ''N'' THEN ''numeric'' WHEN ''l'' THEN ''boolean'' ELSE ''text'' END, '', ''
                   ORDER BY field.flag_no, field.group_no, field.group_element_no, field.field_no)
                  FROM %I field %s WHERE field.is_gui IS NOT TRUE', p_prefix, p_field_table, COALESCE(p_join, '')) INTO cols;
  IF to_regclass(quote_ident(p_table)) IS NOT NULL THEN EXECUTE format('DROP TABLE %I', p_table); END IF;
  EXECUTE format('CREATE TEMP TABLE %I (id integer%s%s%s)', p_table,
                 CASE WHEN p_keys = 1 THEN ', from_table_name text' ELSE '' END,
                 CASE WHEN p_keys IN (2, 3) THEN ', id2 integer' ELSE '' END || CASE WHEN p_keys = 3 THEN ', id3 integer' ELSE '' END,
                 COALESCE(', ' || cols, ''));
  RETURN true;
END $$;
-- adds one row to a flat table from the data rows p_query gives (flag_no, group_no,
-- group_element_no, field_no, numeric_data, logical_data, text_data, html_data); fields without a
-- column in the table are left out
CREATE FUNCTION _fill_flat(p_table text, p_prefix text, p_keys text[], p_values text[], p_query text) RETURNS boolean LANGUAGE plpgsql AS $$
DECLARE d record; c text; cols text; vals text;
BEGIN
  p_table := lower(p_table);
  SELECT string_agg(quote_ident(k), ', '), string_agg(quote_nullable(v), ', ') INTO cols, vals
  FROM unnest(p_keys, p_values) AS u(k, v);
  FOR d IN EXECUTE p_query LOOP
    c := lower(p_prefix || d.flag_no || d.group_no || d.group_element_no || d.field_no);
    IF EXISTS (SELECT 1 FROM pg_attribute WHERE attrelid = p_table::regclass AND attname = c AND NOT attisdropped) THEN
      cols := cols || ', ' || quote_ident(c);
      vals := vals || ', ' || quote_nullable(COALESCE(d.numeric_data::text, d.logical_data::text, d.html_data, d.text_data));
    END IF;
  END LOOP;
  EXECUTE format('INSERT INTO %I (%s) VALUES (%s)', p_table, cols, vals);
  RETURN true;
END $$;
-- the fill functions take the item id, the flat table and p_all: with p_all and no id every item
-- with data is added
CREATE FUNCTION fill_flat_article_temp_table(p_article integer, p_table text, p_all boolean) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE a integer; n integer := 0;
BEGIN
  FOR a IN SELECT DISTINCT article_id FROM article_data WHERE (p_article IS NULL AND p_all) OR article_id = p_article
           UNION SELECT p_article WHERE p_article IS NOT NULL LOOP
    PERFORM _fill_flat(p_table, 'a', ARRAY['id'], ARRAY[a::text], format('SELECT * FROM article_data WHERE article_id = %s', a));
    n := n + 1;
  END LOOP;
  RETURN n;
END $$;
-- rows keyed id = article, id2 = offered article; for article p_oa (the exporter's item) its own row (no id2),
-- with p_all and no article every offered article
CREATE FUNCTION fill_flat_offered_article_temp_table(p_oa integer, p_table text, p_all boolean) RETURNS integer LANGUAGE plpgsql AS $$
DECLARE o record; n integer := 0;
BEGIN
  IF p_oa IS NOT NULL THEN
    RETURN fill_flat_article_temp_table(p_oa, p_table, false);
  END IF;
  FOR o IN SELECT offered_article_id, article_id FROM offered_article WHERE p_all LOOP
    PERFORM _fill_flat(p_table, 'a', ARRAY['id', 'id2'], ARRAY[o.article_id::text, o.offered_article_id::text],
                       format('SELECT * FROM get_offered_article_data2(%s)', o.offered_article_id));
    n := n + 1;
  END LOOP;
  RETURN n;
END $$;
CREATE FUNCTION fill_flat_existing_article_temp_table(p_id integer, p_table text, p_all boolean) RETURNS boolean LANGUAGE sql AS $$
  SELECT _fill_flat(p_table, 'a', ARRAY['id'], ARRAY[p_id::text], format('SELECT * FROM get_existing_article_data(%s)', p_id))
$$;
CREATE FUNCTION fill_flat_rfp_temp_table(p_room integer, p_table text, p_all boolean) RETURNS boolean LANGUAGE sql AS $$
  SELECT _fill_flat(p_table, 'f', ARRAY['id'], ARRAY[p_room::text], format('SELECT * FROM get_rfp2(%s)', p_room))
$$;
CREATE FUNCTION fill_flat_room_surface_treatment_temp_table(p_room integer, p_table text, p_all boolean) RETURNS boolean LANGUAGE sql AS $$
  SELECT _fill_flat(p_table, 'f', ARRAY['id'], ARRAY[p_room::text], format('SELECT * FROM get_room_surface_treatment(%s)', p_room))
$$;
CREATE FUNCTION fill_flat_function_program_function_structure_temp_table(p_level integer, p_table text, p_all boolean) RETURNS boolean LANGUAGE sql AS $$
  SELECT _fill_flat(p_table, 'f', ARRAY['id'], ARRAY[p_level::text],
                    format('SELECT * FROM function_program_data_function_structure WHERE level_id = %s', p_level))
$$;
-- p_relation names the data table of the row: tdb_data_system or tdb_data_component
CREATE FUNCTION fill_flat_tida_temp_table(p_id integer, p_relation text, p_table text, p_all boolean) RETURNS boolean LANGUAGE sql AS $$
  SELECT CASE WHEN p_id IS NULL THEN false ELSE
    _fill_flat(p_table, 'f', ARRAY['id', 'from_table_name'], ARRAY[p_id::text, p_relation],
               CASE WHEN p_relation = 'tdb_data_system' THEN format('SELECT * FROM tdb_data_system WHERE system_id = %s', p_id)
                    ELSE format('SELECT * FROM tdb_component_data(%s)', p_id) END) END
$$;
-- rows keyed id = room, id2 = article, id3 = occurrence
CREATE FUNCTION fill_flat_article_room_quantity_temp_table(p_room integer, p_article integer, p_qid integer, p_table text, p_all boolean)
RETURNS boolean LANGUAGE sql AS $$
  SELECT _fill_flat(p_table, 'aod', ARRAY['id', 'id2', 'id3'], ARRAY[p_room::text, p_article::text, p_qid::text],
                    format('SELECT * FROM article_room_quantity_data WHERE quantity_id = %s', p_qid))
$$;
-- the columns the offered-article list of a tender shows: one per article field in use, or, with the filter 'sum'
-- (TenderOfferedArticlesOverviewWindow's "price x quantity"), the quantity in the tender and price x quantity instead;
-- data_type as TenderOfferedArticlesOverviewWindow.Load reads it: C text, N int4, any other (Price, F) numeric
CREATE FUNCTION get_flat_offered_articles_for_tender_columns(p_tender integer, p_filter text)
RETURNS TABLE (db_name text, name text, data_type text, col_width integer) LANGUAGE sql STABLE AS $$
  SELECT * FROM (VALUES ('offered_article_id', 'Id', 'N', 8), ('article_id', 'Article', 'N', 8),
                        ('article_func_no', 'No', 'C', 12), ('article_name', 'Name', 'C', 30),
                        ('supplier_name', 'Supplier', 'C', 20), ('price', 'Price', 'Price', 12)) v
  UNION ALL
  SELECT * FROM (VALUES ('quantity', 'Quantity', 'F', 8), ('sum', 'Sum', 'Price', 12)) s WHERE p_filter = 'sum'
  UNION ALL
  SELECT 'a' || f.flag_no || f.group_no || f.group_element_no || f.field_no, COALESCE(f.field_label, f.description),
         CASE f.type WHEN 'N' THEN 'F' ELSE 'C' END, 12
  FROM article_field f
  WHERE f.is_gui IS NOT TRUE AND p_filter IS DISTINCT FROM 'sum'
    AND EXISTS (SELECT 1 FROM offered_article oa JOIN article_data d USING (article_id)
                WHERE oa.tender_id = p_tender AND (d.flag_no, d.group_no, d.group_element_no, d.field_no) = (f.flag_no, f.group_no, f.group_element_no, f.field_no))
$$;
-- the rows for those columns; the caller gives the column list (AS (...))
CREATE FUNCTION get_flat_offered_articles_for_tender(p_tender integer, p_filter text) RETURNS SETOF record LANGUAGE plpgsql AS $$
DECLARE cols text; sel text;
BEGIN
  SELECT string_agg(CASE WHEN db_name IN ('offered_article_id', 'article_id', 'article_func_no', 'article_name', 'supplier_name', 'price') THEN NULL
                    WHEN db_name IN ('quantity', 'sum') THEN CASE db_name WHEN 'sum' THEN 'oa.price * ' ELSE '' END
                      || '(SELECT sum(t.quantity) FROM tender_occurrence t JOIN article_room_quantity q ON q.quantity_id = t.occurrence_id WHERE t.tender_id = oa.tender_id AND q.article_id = oa.article_id)'
                    ELSE format('(SELECT COALESCE(d.numeric_data::text, d.logical_data::text, d.text_data) FROM get_offered_article_data2(oa.offered_article_id) d WHERE ''a'' || d.flag_no || d.group_no || d.group_element_no || d.field_no = %L)::%s', db_name,
                                CASE data_type WHEN 'C' THEN 'text' WHEN 'N' THEN 'int4' ELSE 'numeric' END) END,
                    ', ')
    INTO cols FROM get_flat_offered_articles_for_tender_columns(p_tender, p_filter);
  sel := 'SELECT oa.offered_article_id, oa.article_id, a.article_func_no, COALESCE(oa.article_name, a.name), s.name::text, oa.price'
         || COALESCE(', ' || cols, '')
         || ' FROM offered_article oa JOIN article a USING (article_id) LEFT JOIN supplier s USING (supplier_id) WHERE oa.tender_id = $1 ORDER BY a.article_func_no';
  RETURN QUERY EXECUTE sel USING p_tender;
END $$;

-- TIDA (Tdb) ---------------------------------------------------------------------------------------
-- a component's data: its own rows, else (not unique) its standard component's rows; with each field's type
CREATE FUNCTION tdb_component_data(p_component integer)
RETURNS TABLE (component_id integer, flag_no text, group_no text, group_element_no text, field_no text,
               numeric_data numeric, logical_data boolean, text_data text, html_data text, tablename text, type text) LANGUAGE sql STABLE AS $$
  SELECT d.*, f.type FROM (
  SELECT d.component_id, d.flag_no, d.group_no, d.group_element_no, d.field_no, d.numeric_data, d.logical_data, d.text_data, d.html_data, 'tdb_data_component'
  FROM tdb_data_component d WHERE d.component_id = p_component
  UNION ALL
  SELECT p_component, s.flag_no, s.group_no, s.group_element_no, s.field_no, s.numeric_data, s.logical_data, s.text_data, s.html_data, 'tdb_data_standard_component'
  FROM tdb_component c JOIN tdb_data_standard_component s ON s.standard_component_id = c.standard_component_id
  WHERE c.id = p_component AND c.is_unique IS NOT TRUE
    AND NOT EXISTS (SELECT 1 FROM tdb_data_component d WHERE d.component_id = p_component AND (d.flag_no, d.group_no, d.group_element_no, d.field_no)
                    = (s.flag_no, s.group_no, s.group_element_no, s.field_no))
  ) d LEFT JOIN tdb_field f USING (flag_no, group_no, group_element_no, field_no)
$$;
-- the component follows standard component p_std
CREATE FUNCTION tdb_make_standard(p_component integer, p_std integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tdb_data_component WHERE component_id = p_component;
  UPDATE tdb_component SET standard_component_id = p_std, is_unique = false WHERE id = p_component;
  RETURN FOUND;
END $$;
-- the component gets its own data; p_keep_data keeps the standard component's values as its own
CREATE FUNCTION tdb_make_unique(p_component integer, p_keep_data boolean) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  IF p_keep_data THEN
    INSERT INTO tdb_data_component (component_id, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
    SELECT p_component, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data
    FROM tdb_component_data(p_component) WHERE component_id = p_component
      AND NOT EXISTS (SELECT 1 FROM tdb_data_component d WHERE d.component_id = p_component AND (d.flag_no, d.group_no, d.group_element_no, d.field_no)
                      = (tdb_component_data.flag_no, tdb_component_data.group_no, tdb_component_data.group_element_no, tdb_component_data.field_no));
  ELSE
    DELETE FROM tdb_data_component WHERE component_id = p_component;
  END IF;
  UPDATE tdb_component SET is_unique = true, standard_component_id = NULL WHERE id = p_component;
  RETURN FOUND;
END $$;
CREATE FUNCTION tdb_copy_component_spesification(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tdb_data_component WHERE component_id = p_to;
  INSERT INTO tdb_data_component (component_id, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM tdb_component_data(p_from);
  RETURN true;
END $$;
CREATE FUNCTION tdb_copy_component_spesification_field(p_from integer, p_to integer, p_flag text, p_group text, p_element text, p_field text)
RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tdb_data_component WHERE component_id = p_to AND flag_no = p_flag AND group_no = p_group AND group_element_no = p_element AND field_no = p_field;
  INSERT INTO tdb_data_component (component_id, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM tdb_component_data(p_from)
  WHERE flag_no = p_flag AND group_no = p_group AND group_element_no = p_element AND field_no = p_field;
  RETURN true;
END $$;
CREATE FUNCTION tdb_copy_standard_component_spesification(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tdb_data_standard_component WHERE standard_component_id = p_to;
  INSERT INTO tdb_data_standard_component (standard_component_id, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data
  FROM tdb_data_standard_component WHERE standard_component_id = p_from;
  RETURN true;
END $$;
CREATE FUNCTION tdb_copy_system_spesification(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tdb_data_system WHERE system_id = p_to;
  INSERT INTO tdb_data_system (system_id, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data)
  SELECT p_to, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data FROM tdb_data_system WHERE system_id = p_from;
  RETURN true;
END $$;
-- copies component p_from's fields (number, names, data, maintenance) onto the new component p_to
CREATE FUNCTION tdb_copy_component(p_from integer, p_to integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  UPDATE tdb_component t SET name = f.name, description = f.description, classification = f.classification,
         standard_component_id = f.standard_component_id, is_unique = f.is_unique, manufacturer = f.manufacturer,
         supplier = f.supplier, product_name = f.product_name, system = COALESCE(t.system, f.system)
  FROM tdb_component f WHERE f.id = p_from AND t.id = p_to;
  PERFORM tdb_copy_component_spesification(p_from, p_to);
  INSERT INTO tdb_maintenance_component (component_id, maintenance_id)
  SELECT p_to, maintenance_id FROM tdb_maintenance_component WHERE component_id = p_from;
  RETURN true;
END $$;
-- moves system p_system under system p_parent (NULL: top) in project p_project
CREATE FUNCTION move_system(p_system integer, p_parent integer, p_project integer) RETURNS boolean LANGUAGE plpgsql AS $$
BEGIN
  UPDATE tdb_system SET parent = p_parent, project_id = COALESCE(p_project, project_id) WHERE id = p_system;
  RETURN FOUND;
END $$;
-- the names of what uses maintenance routine p_id (systems and components), in one text ('' when nothing: the
-- routine lists read it as a column of each routine's row)
CREATE FUNCTION tdb_get_maintenance_used(p_id integer) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT COALESCE(string_agg(n, ', ' ORDER BY n), '') FROM (
  SELECT s.system_number || ' ' || COALESCE(s.name, '') AS n FROM tdb_maintenance_system m JOIN tdb_system s ON s.id = m.system_id WHERE m.maintenance_id = p_id
  UNION ALL
  SELECT c.component_number || ' ' || COALESCE(c.name, '') FROM tdb_maintenance_component m JOIN tdb_component c ON c.id = m.component_id WHERE m.maintenance_id = p_id) u
$$;
-- at least 1 (the top level): the TIDA export joins one classification level per depth and matches systems on each
CREATE FUNCTION tdb_get_max_system_classification_depth() RETURNS integer LANGUAGE sql STABLE AS $$
  WITH RECURSIVE t(id, d) AS (SELECT id, 1 FROM tdb_system_classification WHERE parent IS NULL
                              UNION ALL SELECT c.id, t.d + 1 FROM tdb_system_classification c JOIN t ON c.parent = t.id)
  SELECT COALESCE(max(d), 1) FROM t
$$;
-- the file records (file map rows) of systems and components in project p_project, in folder
-- p_folder; p_kind 'allFiles', 'systemFiles' or 'componentFiles' (as GetTdbFilesForMetaDataManager
-- sends them); p_filter is the component classification, p_classification the system
-- classification (a component's through its system); an empty contract/filter means no limit
CREATE FUNCTION tdb_get_file_records_from_meta(p_project integer, p_kind text, p_filter text, p_folder integer, p_contract text, p_classification integer)
RETURNS TABLE (item_id integer, fileid integer, relation text) LANGUAGE sql STABLE AS $$
  SELECT s.id, m.fileid, 'tdb_system'::text FROM tdb_system s JOIN tdb_system_file_map m ON m.system_id = s.id
  WHERE s.project_id = p_project AND p_kind IN ('allFiles', 'systemFiles') AND (p_folder IS NULL OR m.folder_id = p_folder)
    AND (COALESCE(p_contract, '') = '' OR s.contract_no = p_contract) AND (p_classification IS NULL OR s.classification_id = p_classification)
  UNION ALL
  SELECT c.id, m.fileid, 'tdb_component'::text FROM tdb_component c JOIN tdb_component_file_map m ON m.component_id = c.id
  WHERE c.project_id = p_project AND p_kind IN ('allFiles', 'componentFiles') AND (p_folder IS NULL OR m.folder_id = p_folder)
    AND (COALESCE(p_contract, '') = '' OR c.contract_no = p_contract) AND (COALESCE(p_filter, '') = '' OR c.classification = p_filter)
    AND (p_classification IS NULL OR EXISTS (SELECT 1 FROM tdb_system s WHERE s.id = c.system AND s.classification_id = p_classification))
$$;
CREATE FUNCTION tdb_component_file_count(p_project integer, p_folder integer) RETURNS TABLE (item_id integer, file_count bigint) LANGUAGE sql STABLE AS $$
  SELECT m.component_id, count(*) FROM tdb_component_file_map m JOIN tdb_component c ON c.id = m.component_id
  WHERE (p_project IS NULL OR c.project_id = p_project) AND (p_folder IS NULL OR m.folder_id = p_folder)
  GROUP BY m.component_id
$$;
CREATE FUNCTION tdb_system_file_count(p_project integer, p_folder integer) RETURNS TABLE (item_id integer, file_count bigint) LANGUAGE sql STABLE AS $$
  SELECT m.system_id, count(*) FROM tdb_system_file_map m JOIN tdb_system s ON s.id = m.system_id
  WHERE (p_project IS NULL OR s.project_id = p_project) AND (p_folder IS NULL OR m.folder_id = p_folder)
  GROUP BY m.system_id
$$;

-- IFC ------------------------------------------------------------------------------------------------
-- converts a stored number by the field's data type (data_type.factor) for the IFC writer, with the
-- data type whose IFC unit the value is in (the writer joins data_type on retdatatype)
CREATE TYPE ifc_value AS (retvalue numeric, retdatatype integer);
CREATE FUNCTION get_ifc_value(p_value numeric, p_data_type integer) RETURNS ifc_value LANGUAGE sql STABLE AS $$
  SELECT ROW(p_value * COALESCE((SELECT factor FROM data_type WHERE id = p_data_type), 1), p_data_type)::ifc_value
$$;

-- The VO client passes some room ids as strings (AsString(nID)) and history times as strings;
-- these overloads take text and call the integer/timestamp versions.
DO $$
DECLARE f record; args text; callargs text; i integer; n integer; ret text; body text;
BEGIN
  FOR f IN SELECT p.oid, p.proname, p.proargtypes::oid[] AS t, p.proretset, pg_get_function_result(p.oid) AS res
           FROM pg_proc p JOIN pg_namespace s ON s.oid = p.pronamespace
           WHERE s.nspname = 'public'
             AND p.proname IN ('create_copied_rfp', 'create_copied_room_surface_treatment', 'create_dependent_equipment',
                               'create_dependent_rfp', 'create_dependent_room_surface_treatment', 'create_inherited_equipment',
                               'create_inherited_rfp', 'create_inherited_room_surface_treatment', 'create_unique_equipment',
                               'create_unique_rfp', 'create_unique_room_surface_treatment', 'delete_room', 'get_rfp_room_log',
                               'get_room_surface_treatment_room_log', 'get_rfp2', 'get_room_surface_treatment')
  LOOP
    n := array_lower(f.t, 1) - 1;  -- oidvector arrays start at 0
    args := ''; callargs := '';
    FOR i IN array_lower(f.t, 1) .. array_upper(f.t, 1) LOOP
      IF i - n > 1 THEN args := args || ', '; callargs := callargs || ', '; END IF;
      IF f.t[i] IN ('integer'::regtype, 'timestamp'::regtype) THEN
        args := args || 'text';
        callargs := callargs || format('$%s::%s', i - n, f.t[i]::regtype);
      ELSE
        args := args || format_type(f.t[i], NULL);
        callargs := callargs || format('$%s', i - n);
      END IF;
    END LOOP;
    IF f.proretset THEN
      body := format('SELECT * FROM %I(%s)', f.proname, callargs);
    ELSE
      body := format('SELECT %I(%s)', f.proname, callargs);
    END IF;
    EXECUTE format('CREATE FUNCTION %I(%s) RETURNS %s LANGUAGE sql AS %L', f.proname, args, f.res, body);
  END LOOP;
END $$;

-- ---------------------------------------------------------------- logs and versions
-- The programs only read the log tables; these triggers write them. Arguments: the log table,
-- then "logcolumn=rowcolumn" pairs naming the key columns to copy. Rows of dynamic data tables
-- (with field_no) log the field and its values, without an action (the logs name the field then);
-- other tables log one row per changed column.
CREATE FUNCTION _log_change() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE
  o jsonb := CASE WHEN TG_OP <> 'INSERT' THEN to_jsonb(OLD) END;
  n jsonb := CASE WHEN TG_OP <> 'DELETE' THEN to_jsonb(NEW) END;
  r jsonb := COALESCE(n, o);
  cols text := 'time, username, action'; vals text := 'now(), session_user, ' || CASE WHEN r ? 'field_no' THEN 'NULL' ELSE quote_literal(lower(TG_OP)) END;
  i integer; k text;
BEGIN
  FOR i IN 1 .. TG_NARGS - 1 LOOP
    cols := cols || ', ' || quote_ident(split_part(TG_ARGV[i], '=', 1));
    vals := vals || ', ' || quote_nullable(r ->> split_part(TG_ARGV[i], '=', 2));
  END LOOP;
  IF TG_OP = 'UPDATE' AND r ? 'field_no' AND (o->'numeric_data', o->'logical_data', o->'text_data', o->'html_data')
       IS NOT DISTINCT FROM (n->'numeric_data', n->'logical_data', n->'text_data', n->'html_data') THEN
    RETURN NULL;  -- no value changed (e.g. a renamed zone carried into rfp_data_zone)
  ELSIF r ? 'field_no' THEN
    EXECUTE format('INSERT INTO %I (%s, flag_no, group_no, group_element_no, field_no, numeric_data, logical_data, text_data, html_data, old_value, new_value) VALUES (%s, %s, %s, %s, %s, %s, %s, %s, %s, %s, %s)',
                   TG_ARGV[0], cols, vals, quote_nullable(r->>'flag_no'), quote_nullable(r->>'group_no'), quote_nullable(r->>'group_element_no'),
                   quote_nullable(r->>'field_no'), quote_nullable(n->>'numeric_data'), quote_nullable(n->>'logical_data'),
                   quote_nullable(n->>'text_data'), quote_nullable(n->>'html_data'),
                   quote_nullable(COALESCE(o->>'numeric_data', o->>'logical_data', o->>'html_data', o->>'text_data')),
                   quote_nullable(COALESCE(n->>'numeric_data', n->>'logical_data', n->>'html_data', n->>'text_data')));
  ELSIF TG_OP = 'UPDATE' THEN
    FOR k IN SELECT key FROM jsonb_each(n) WHERE n -> key IS DISTINCT FROM o -> key LOOP
      EXECUTE format('INSERT INTO %I (%s, field, old_value, new_value) VALUES (%s, %L, %L, %L)', TG_ARGV[0], cols, vals, k, o ->> k, n ->> k);
    END LOOP;
  ELSE
    EXECUTE format('INSERT INTO %I (%s) VALUES (%s)', TG_ARGV[0], cols, vals);
  END IF;
  RETURN NULL;
END $$;
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON room FOR EACH ROW EXECUTE FUNCTION _log_change('log_room', 'room=id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON standard_room FOR EACH ROW EXECUTE FUNCTION _log_change('log_standard_room', 'room=id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON article FOR EACH ROW EXECUTE FUNCTION _log_change('log_article', 'article_id=article_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON article_data FOR EACH ROW EXECUTE FUNCTION _log_change('log_article', 'article_id=article_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON article_existing_equipment FOR EACH ROW EXECUTE FUNCTION _log_change('log_existing_article', 'existing_article=id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON tdb_component FOR EACH ROW EXECUTE FUNCTION _log_change('tdb_component_log', 'component_id=id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON tdb_standard_component FOR EACH ROW EXECUTE FUNCTION _log_change('tdb_standard_component_log', 'standard_component_id=id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON tender_order FOR EACH ROW
  EXECUTE FUNCTION _log_change('tender_order_log', 'order_id=order_id', 'agreement_id=agreement_id', 'tender_id=tender_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON tender FOR EACH ROW EXECUTE FUNCTION _log_change('tender_log', 'tender_id=tender_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON article_tender_structure FOR EACH ROW EXECUTE FUNCTION _log_change('tender_group_log', 'level_id=level_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON offer FOR EACH ROW EXECUTE FUNCTION _log_change('offer_log', 'offer_id=offer_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON agreement FOR EACH ROW EXECUTE FUNCTION _log_change('agreement_log', 'agreement_id=agreement_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON article_room_quantity FOR EACH ROW
  EXECUTE FUNCTION _log_change('log_article_room_quantity_actions', 'room_id=room_id', 'article_id=article_id', 'equipment_list_type_id=equipment_list_type_id', 'quantity_id=quantity_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON article_std_room_quantity FOR EACH ROW
  EXECUTE FUNCTION _log_change('log_article_std_room_quantity', 'room_id=room_id', 'article_id=article_id', 'equipment_list_type_id=equipment_list_type_id', 'quantity_id=id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON rfp_data_room FOR EACH ROW EXECUTE FUNCTION _log_change('log_rfp_data_room', 'room=room');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON rfp_data_std_room FOR EACH ROW EXECUTE FUNCTION _log_change('log_rfp_data_std_room', 'room=room');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON rfp_data_zone FOR EACH ROW
  EXECUTE FUNCTION _log_change('log_rfp_data_zone', 'zone_type=zone_type', 'zone=zone');
-- A zone's log follows its rename (also by its zone type's), as rfp_data_zone does.
CREATE FUNCTION _zone_log_rename() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  UPDATE log_rfp_data_zone SET zone_type = NEW.zone_type, zone = NEW.name WHERE zone_type = OLD.zone_type AND zone = OLD.name;
  RETURN NULL;
END $$;
CREATE TRIGGER log_rename AFTER UPDATE OF zone_type, name ON zone FOR EACH ROW EXECUTE FUNCTION _zone_log_rename();
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON room_surface_treatment_data_room FOR EACH ROW
  EXECUTE FUNCTION _log_change('log_room_surface_treatment_data_room', 'room=room');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON room_surface_treatment_data_std_room FOR EACH ROW
  EXECUTE FUNCTION _log_change('log_room_surface_treatment_data_std_room', 'room=room');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON article_room_quantity_data FOR EACH ROW
  EXECUTE FUNCTION _log_change('log_occurrence_data', 'occurrence_id=quantity_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON function_program_data_function_structure FOR EACH ROW
  EXECUTE FUNCTION _log_change('log_function_program', 'level_id=level_id');
CREATE TRIGGER log_change AFTER INSERT OR UPDATE OR DELETE ON function_program_data_project FOR EACH ROW
  EXECUTE FUNCTION _log_change('log_function_program', 'project_id=project_no');

-- Each saved occurrence row gets a version from now to 'infinity'; the version before it is
-- closed. Argument: the version table.
CREATE FUNCTION _new_version() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE r jsonb := CASE WHEN TG_OP = 'DELETE' THEN to_jsonb(OLD) ELSE to_jsonb(NEW) END;
        qid text := COALESCE(r ->> 'quantity_id', r ->> 'id');
BEGIN
  EXECUTE format('UPDATE %I SET version_end = now() WHERE quantity_id = $1::integer AND version_end = ''infinity''', TG_ARGV[0]) USING qid;
  IF TG_OP <> 'DELETE' THEN
    EXECUTE format('INSERT INTO %I (quantity_id, room_id, article_id, equipment_list_type_id, quantity, existing_quantity, comment, owner, priority, username, version_start, version_end)
                    VALUES ($1::integer, $2::integer, $3::integer, $4::integer, $5::numeric, $6::numeric, $7, $8, $9, session_user, now(), ''infinity'')', TG_ARGV[0])
      USING qid, r->>'room_id', r->>'article_id', r->>'equipment_list_type_id', r->>'quantity', r->>'existing_quantity', r->>'comment', r->>'owner', r->>'priority';
  END IF;
  RETURN NULL;
END $$;
CREATE TRIGGER new_version AFTER INSERT OR UPDATE OR DELETE ON article_room_quantity FOR EACH ROW EXECUTE FUNCTION _new_version('article_room_quantity_version');
CREATE TRIGGER new_version AFTER INSERT OR UPDATE OR DELETE ON article_std_room_quantity FOR EACH ROW EXECUTE FUNCTION _new_version('article_std_room_quantity_version');
CREATE FUNCTION _new_occurrence_version() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE q integer := CASE WHEN TG_OP = 'DELETE' THEN OLD.quantity_id ELSE NEW.quantity_id END;
BEGIN
  UPDATE occurrence_version SET version_end = now() WHERE occurrence_id = q AND version_end = 'infinity';
  INSERT INTO occurrence_version (occurrence_id, username, version_start, version_end) VALUES (q, session_user, now(), 'infinity');
  RETURN NULL;
END $$;
CREATE TRIGGER new_version AFTER INSERT OR UPDATE OR DELETE ON article_room_quantity_data FOR EACH ROW EXECUTE FUNCTION _new_occurrence_version();

-- An ordered occurrence's consignment (consignation_equipment, by the occurrence_id of an order_occurrence or an
-- addition_order_occurrence row, so no one key names its row) goes with it, as the order's occurrences go with the order.
CREATE FUNCTION _consignation_equipment_delete() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM consignation_equipment WHERE occurrence_id = OLD.occurrence_id;
  RETURN NULL;
END $$;
CREATE TRIGGER consignation_equipment_delete AFTER DELETE ON order_occurrence FOR EACH ROW EXECUTE FUNCTION _consignation_equipment_delete();
CREATE TRIGGER consignation_equipment_delete AFTER DELETE ON addition_order_occurrence FOR EACH ROW EXECUTE FUNCTION _consignation_equipment_delete();

-- DELETE FROM purchase_occurrence takes occurrences out of their tender again.
CREATE FUNCTION _purchase_occurrence_delete() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  DELETE FROM tender_occurrence WHERE occurrence_id = OLD.occurrence_id AND tender_id IS NOT DISTINCT FROM OLD.article_tender_id;
  RETURN OLD;
END $$;
CREATE TRIGGER purchase_occurrence_delete INSTEAD OF DELETE ON purchase_occurrence FOR EACH ROW EXECUTE FUNCTION _purchase_occurrence_delete();

-- ---------------------------------------------------------------- one field over many items
-- the value of one article field for every article that has it (joined USING (article_id))
CREATE FUNCTION get_all_article_data(p_flag text, p_group text, p_element text, p_field text)
RETURNS TABLE (article_id integer, numeric_data numeric, logical_data boolean, text_data text, html_data text) LANGUAGE sql STABLE AS $$
  SELECT d.article_id, d.numeric_data, d.logical_data, d.text_data, d.html_data FROM article_data d
  WHERE d.flag_no = p_flag AND d.group_no = p_group AND d.group_element_no = p_element AND d.field_no = p_field
$$;
-- the value of one requirement field for every room of project p_project, as the rooms show it
CREATE FUNCTION get_all_rfp_data_in_project(p_flag text, p_group text, p_element text, p_field text, p_project integer)
RETURNS TABLE (room integer, numeric_data numeric, logical_data boolean, text_data text, html_data text) LANGUAGE sql STABLE AS $$
  SELECT r.id, d.numeric_data, d.logical_data, d.text_data, d.html_data
  FROM room r JOIN room_function_structure f ON f.id = r.level, LATERAL get_rfp2(r.id) d
  WHERE f.project_id = p_project AND d.flag_no = p_flag AND d.group_no = p_group AND d.group_element_no = p_element AND d.field_no = p_field
$$;
-- the value of one requirement field for every standard room
CREATE FUNCTION get_all_rfp_std_data(p_flag text, p_group text, p_element text, p_field text)
RETURNS TABLE (room integer, numeric_data numeric, logical_data boolean, text_data text, html_data text) LANGUAGE sql STABLE AS $$
  SELECT d.room, d.numeric_data, d.logical_data, d.text_data, d.html_data FROM rfp_data_std_room d
  WHERE d.flag_no = p_flag AND d.group_no = p_group AND d.group_element_no = p_element AND d.field_no = p_field
$$;
-- the value of one TIDA field for every component of project p_project (the TIDA advanced search joins it
-- ON component_id): the component's own or its standard component's value (tdb_component_data); a field of a
-- flag placed on systems ('system') is the component's system's value
CREATE FUNCTION TdbSearchDynDataAttribute(p_flag text, p_group text, p_element text, p_field text, p_project integer)
RETURNS TABLE (component_id integer, numeric_data numeric, logical_data boolean, text_data text, html_data text) LANGUAGE sql STABLE AS $$
  SELECT c.id, d.numeric_data, d.logical_data, d.text_data, d.html_data
  FROM tdb_component c, LATERAL tdb_component_data(c.id) d
  WHERE c.project_id = p_project AND d.flag_no = p_flag AND d.group_no = p_group AND d.group_element_no = p_element AND d.field_no = p_field
  UNION ALL
  SELECT c.id, s.numeric_data, s.logical_data, s.text_data, s.html_data
  FROM tdb_component c JOIN tdb_data_system s ON s.system_id = c.system
  WHERE c.project_id = p_project AND s.flag_no = p_flag AND s.group_no = p_group AND s.group_element_no = p_element AND s.field_no = p_field
    AND EXISTS (SELECT 1 FROM tdb_flag f WHERE f.flag_no = p_flag AND f.placement = 'system')
$$;

-- ---------------------------------------------------------------- units
-- factor of an SI prefix ('k' = 1000, 'm' = 0.001, ...); no prefix = 1
CREATE FUNCTION _si_factor(p_prefix text) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE COALESCE(p_prefix, '') WHEN 'G' THEN 1e9 WHEN 'M' THEN 1e6 WHEN 'k' THEN 1e3 WHEN 'h' THEN 1e2 WHEN 'da' THEN 1e1
                                     WHEN 'd' THEN 1e-1 WHEN 'c' THEN 1e-2 WHEN 'm' THEN 1e-3 WHEN 'u' THEN 1e-6 ELSE 1 END
$$;
-- a value given in unit (p_unit_type, p_unit_name, p_unit_prefix) stored in the unit of data type
-- p_data_type: only the prefix can differ, a value of another unit is refused
CREATE FUNCTION convert_to_data_type(p_value numeric, p_unit_type text, p_unit_name text, p_unit_prefix text, p_data_type integer)
RETURNS numeric LANGUAGE plpgsql STABLE AS $$
DECLARE t data_type%ROWTYPE;
BEGIN
  SELECT * INTO t FROM data_type WHERE id = p_data_type;
  IF NOT FOUND OR t.unit_name IS NULL THEN RETURN p_value; END IF;
  IF p_unit_name IS DISTINCT FROM t.unit_name THEN
    RAISE EXCEPTION 'unit % cannot be stored as %', p_unit_name, t.unit_name;
  END IF;
  RETURN p_value * _si_factor(p_unit_prefix) / _si_factor(t.unit_prefix);
END $$;
