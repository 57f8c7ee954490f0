-- Corpus schema read by AnnotationViewModel.Load, and a small sample corpus.
-- Make a corpus file with: sqlite3 deppara.db < deppara.sql
-- Character offsets count from the start of the document; end_char is exclusive.

CREATE TABLE documents (id INTEGER PRIMARY KEY, text TEXT NOT NULL);
CREATE TABLE segments (id INTEGER PRIMARY KEY, tag TEXT NOT NULL, start_char INTEGER NOT NULL, end_char INTEGER NOT NULL);
CREATE TABLE seg_attrs (segment_id INTEGER NOT NULL REFERENCES segments(id), key TEXT NOT NULL, value TEXT);
CREATE TABLE groups (id INTEGER PRIMARY KEY, tag TEXT NOT NULL);
CREATE TABLE group_segment (group_id INTEGER NOT NULL REFERENCES groups(id), segment_id INTEGER NOT NULL REFERENCES segments(id));
CREATE TABLE links (id INTEGER PRIMARY KEY, tag TEXT NOT NULL, from_segment_id INTEGER NOT NULL REFERENCES segments(id), to_segment_id INTEGER NOT NULL REFERENCES segments(id));
CREATE TABLE link_attrs (link_id INTEGER NOT NULL REFERENCES links(id), key TEXT NOT NULL, value TEXT);

-- 59 characters in four sentences; the last one runs past char 56.
INSERT INTO documents VALUES (0, '太郎は花子に本を貸した。花子はその本を図書館で読んだ。次の日、二人は駅前の喫茶店で会った。本の話をして楽しく過ごした。');

INSERT INTO segments VALUES
(1,'word',0,2),(2,'word',2,3),(3,'word',3,5),(4,'word',5,6),(5,'word',6,7),(6,'word',7,8),(7,'word',8,10),(8,'word',10,11),(9,'word',11,12),
(10,'word',12,14),(11,'word',14,15),(12,'word',15,17),(13,'word',17,18),(14,'word',18,19),(15,'word',19,22),(16,'word',22,23),(17,'word',23,25),(18,'word',25,26),(19,'word',26,27),
(20,'word',27,28),(21,'word',28,29),(22,'word',29,30),(23,'word',30,31),(24,'word',31,33),(25,'word',33,34),(26,'word',34,36),(27,'word',36,37),(28,'word',37,40),(29,'word',40,41),(30,'word',41,43),(31,'word',43,44),(32,'word',44,45),
(33,'word',45,46),(34,'word',46,47),(35,'word',47,48),(36,'word',48,49),(37,'word',49,50),(38,'word',50,51),(39,'word',51,54),(40,'word',54,57),(41,'word',57,58),(42,'word',58,59),
(43,'bunsetsu',0,3),(44,'bunsetsu',3,6),(45,'bunsetsu',6,8),(46,'bunsetsu',8,12),
(47,'bunsetsu',12,15),(48,'bunsetsu',15,17),(49,'bunsetsu',17,19),(50,'bunsetsu',19,23),(51,'bunsetsu',23,27),
(52,'sentence',0,12),(53,'sentence',12,27),(54,'sentence',27,45),(55,'sentence',45,59),
(56,'ne:person',0,2),(57,'ne:person',3,5),(58,'ne:person',12,14);

INSERT INTO seg_attrs VALUES
(1,'PartOfSpeech','名詞'),(2,'PartOfSpeech','助詞'),(3,'PartOfSpeech','名詞'),(4,'PartOfSpeech','助詞'),(5,'PartOfSpeech','名詞'),(6,'PartOfSpeech','助詞'),
(7,'PartOfSpeech','動詞'),(8,'PartOfSpeech','助動詞'),(9,'PartOfSpeech','補助記号'),
(10,'PartOfSpeech','名詞'),(11,'PartOfSpeech','助詞'),(12,'PartOfSpeech','連体詞'),(13,'PartOfSpeech','名詞'),(14,'PartOfSpeech','助詞'),
(15,'PartOfSpeech','名詞'),(16,'PartOfSpeech','助詞'),(17,'PartOfSpeech','動詞'),(18,'PartOfSpeech','助動詞'),(19,'PartOfSpeech','補助記号'),
(20,'PartOfSpeech','名詞'),(21,'PartOfSpeech','助詞'),(22,'PartOfSpeech','名詞'),(23,'PartOfSpeech','補助記号'),(24,'PartOfSpeech','名詞'),
(25,'PartOfSpeech','助詞'),(26,'PartOfSpeech','名詞'),(27,'PartOfSpeech','助詞'),(28,'PartOfSpeech','名詞'),(29,'PartOfSpeech','助詞'),
(30,'PartOfSpeech','動詞'),(31,'PartOfSpeech','助動詞'),(32,'PartOfSpeech','補助記号'),
(33,'PartOfSpeech','名詞'),(34,'PartOfSpeech','助詞'),(35,'PartOfSpeech','名詞'),(36,'PartOfSpeech','助詞'),(37,'PartOfSpeech','動詞'),
(38,'PartOfSpeech','助詞'),(39,'PartOfSpeech','形容詞'),(40,'PartOfSpeech','動詞'),(41,'PartOfSpeech','助動詞'),(42,'PartOfSpeech','補助記号');

-- Both mentions of 花子 refer to the same person.
INSERT INTO groups VALUES (1,'coref');
INSERT INTO group_segment VALUES (1,57),(1,58);

-- Dependencies of the first sentence point right, the anaphora link points left to a box in
-- another row, and the last link ends at the sentence that runs past char 56.
INSERT INTO links VALUES (1,'dep',43,46),(2,'dep',44,46),(3,'dep',45,46),(4,'anaphora',13,45),(5,'next',54,55);
INSERT INTO link_attrs VALUES (1,'type','D'),(2,'type','D'),(3,'type','D');
