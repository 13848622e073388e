[Option]
ICBody = NY7CA
Client = Quaneno
