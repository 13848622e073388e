[Option]
ICBody = NY4P105C
Client = Quaneno
